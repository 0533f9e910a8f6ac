using UnityEngine;

/// <summary>
/// A promotion button that opens an installed app or its store page.
/// </summary>
public class AppStatusButton : GUI3D_Button {
    public Texture t_defaultFreeTexture;
    public TextMesh tm_name;
    public string bundleID;
    public string itunesID;

    private AppStatusPanel _asp;

    public void init(AppStatusPanel asp, AppData ad) {
        _asp = asp;

        bundleID = ad.bundleID;
        itunesID = ad.itunesID;

        if(ad.name != null) {
            // The name is wrapped at 14 for the label width.
            tm_name.text = TextUtils.WordWrap(ad.name, 14);
        }

        // A price of zero or less counts as free and gets the free texture in material slot 1.
        if(ad.price <= 0) {
            renderer.materials[1].mainTexture = t_defaultFreeTexture;
        }
    }

    public override void TouchEndAction() {
        // Taps are ignored while the panel is sliding, so a swipe does not open an app.
        if(!_asp.isVisuallyMoving) {
            if(CheckAppInstallController.OpenApp(bundleID, itunesID)) {
                FlurryController.LogEvent("In-App Promotion Panel - Select A Bought App");
            }
            else {
                FlurryController.LogEvent("In-App Promotion Panel - Select A Not-Yet-Bought App");
            }
        }
    }
}
