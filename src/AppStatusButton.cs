/*
 * One promoted-app tile. init copies an AppData's IDs and name into the button and marks free
 * apps. A finished touch hands the IDs to CheckAppInstallController and logs whether it reported
 * the app as bought.
 */
using UnityEngine;

public class AppStatusButton : GUI3D_Button {
    public Texture t_defaultFreeTexture;
    public TextMesh tm_name;
    public string bundleID;
    public string itunesID;

    private AppStatusPanel _panel;

    public void init(AppStatusPanel panel, AppData appData) {
        _panel = panel;

        bundleID = appData.bundleID;
        itunesID = appData.itunesID;

        if(appData.name != null) {
            tm_name.text = TextUtils.WordWrap(appData.name, 14);
        }

        // Zero or negative prices swap the second material's texture for the free badge.
        if(appData.price <= 0) {
            renderer.materials[1].mainTexture = t_defaultFreeTexture;
        }
    }

    public override void TouchEndAction() {
        // Touches ending while the panel is still sliding are ignored, so a page drag does not
        // open an app.
        if(!_panel.isVisuallyMoving) {
            if(CheckAppInstallController.OpenApp(bundleID, itunesID)) {
                FlurryController.LogEvent("In-App Promotion Panel - Select A Bought App");
            }
            else {
                FlurryController.LogEvent("In-App Promotion Panel - Select A Not-Yet-Bought App");
            }
        }
    }
}
