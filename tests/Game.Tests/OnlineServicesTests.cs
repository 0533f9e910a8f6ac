/*
 * Runs the game against a local HTTP server on a free loopback port, whose address reaches the
 * game through the GAME_SERVER environment variable. Each test checks the requests the server
 * records and what the game does with the replies. The constructor clears the static switches and
 * ad type, creates a fresh working directory and starts the server. Dispose stops the server,
 * clears the variable and restores the previous working directory. Tests stop the server to run
 * offline, and start a new one, possibly on a copy of its data with one file replaced, to change
 * what it serves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The online services against the stand-in server on a free loopback port: the component switches,
/// the promotion panel with its app list, and the install report. The app list file goes to the
/// working directory (the documents path is empty on Android), so each test works in its own.
/// </summary>
public class OnlineServicesTests : IDisposable
{
    /// <summary>
    /// PlayerPrefs key that records the copy of the default app list.
    /// </summary>
    const string Inited = "appStatusPanelControllerInited";
    StandInServer _server;
    readonly string _cwd = Directory.GetCurrentDirectory();
    /// <summary>
    /// A new GUID for each instance keeps every test's directory apart, since xUnit creates a new
    /// class instance for each test.
    /// </summary>
    readonly string _work = Path.Combine(Path.GetTempPath(), "game-tests", "apps-" + Guid.NewGuid().ToString("N"));

    /// <summary>The status switches outlive a run; a new start of the game begins without them.</summary>
    public OnlineServicesTests()
    {
        ComponentController.IsOn_Main = ComponentController.IsOn_OfferWall = ComponentController.IsOn_FeaturedApp = false;
        ComponentController.IsOn_BannerAd = ComponentController.IsOn_iAd = ComponentController.IsOn_AdMob = false;
        AdController.CurrentADType = AdController.ADType.None;
        Directory.CreateDirectory(_work);
        Directory.SetCurrentDirectory(_work);
        // Each test begins with a server on its built-in data, and a test stops it to go offline.
        StartServer(null);
    }

    public void Dispose()
    {
        _server.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Directory.SetCurrentDirectory(_cwd);
    }

    void StartServer(string dataDirectory)
    {
        // Port 0 asks for a free port. The chosen port is written into GAME_SERVER again on each
        // start, because a new server may get a different one.
        _server = StandInServer.Start(0, dataDirectory);
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + _server.Port);
    }

    /// <summary>A copy of the server's data with one file replaced.</summary>
    string DataWith(string file, string text)
    {
        string dir = Path.Combine(_work, "data");
        // Copies every file of the running server's data, keeping relative paths, into a data
        // folder under the work directory, then overwrites one file. File.Copy does not overwrite,
        // so a second call in one test throws.
        foreach (string f in Directory.GetFiles(_server.DataDirectory, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, Path.GetRelativePath(_server.DataDirectory, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        File.WriteAllText(Path.Combine(dir, file), text);
        return dir;
    }

    List<ReceivedRequest> Requests(string path)
    {
        // Matches by path prefix, so /api/ matches the install report path but not /api.php.
        return _server.Requests.Where(r => r.Path.StartsWith(path)).ToList();
    }

    static AppStatusButton[] Buttons()
    {
        // Sorting by itunesID fixes the button order whatever order FindObjectsOfType returns.
        return ((AppStatusButton[])UnityEngine.Object.FindObjectsOfType(typeof(AppStatusButton))).OrderBy(b => b.itunesID).ToArray();
    }

    static string[] Names(AppStatusButton[] buttons)
    {
        // Trailing spaces on the name text are trimmed before comparing.
        return buttons.Select(b => b.tm_name.text.TrimEnd()).ToArray();
    }

    static void OpenPanel()
    {
        Touches.Tap("MoreGame");
        // The one second covers the panel's opening and its fetches, whose requests the tests
        // count afterwards.
        Engine.Seconds(1f);
    }

    [Fact]
    public void TheStatusSwitchesArriveTheFreeIconAndBannerFollowAndWithTheServerDownTheOldOnesStay()
    {
        _server.Stop();
        // Every switch is on by default, and the entry for app 0 turns iad off. The game asks as
        // app 0, so iad ends off and the banner falls to AdMob.
        StartServer(DataWith("status.json", "{\"default\":{\"main\":\"1\",\"offerwall\":\"1\",\"featuredapp\":\"1\",\"bannerad\":\"1\",\"iad\":\"1\",\"admob\":\"1\"},\"apps\":{\"0\":{\"iad\":\"0\"}}}"));
        string dir = GameRun.Start();

        // A single POST to api.php carries method and a JSON data field as form values. Its udid
        // must equal the device_id file in the run's directory.
        ReceivedRequest post = Assert.Single(Requests("/api.php"));
        Assert.Equal("tjcomponents", HttpUtility.ParseQueryString(post.Body)["method"]);
        JsonElement data = JsonDocument.Parse(HttpUtility.ParseQueryString(post.Body)["data"]).RootElement;
        Assert.Equal("0", data.GetProperty("appid").GetString());
        Assert.Equal("1.0", data.GetProperty("ver").GetString());
        Assert.Equal(File.ReadAllText(Path.Combine(dir, "device_id")), data.GetProperty("udid").GetString());
        Assert.True(ComponentController.IsOn_Main && ComponentController.IsOn_OfferWall && ComponentController.IsOn_AdMob);
        Assert.False(ComponentController.IsOn_iAd);
        Assert.True(GameRun.Active("FreeIcon"));
        Assert.Equal("AdMob", Ads.Banner);

        _server.Stop();
        // With the server down, the restarted game still has the switches on and shows the free
        // icon.
        GameRun.Restart(dir);
        Assert.True(ComponentController.IsOn_OfferWall && ComponentController.IsOn_AdMob);
        Assert.True(GameRun.Active("FreeIcon"));
    }

    [Fact]
    public void MoreGameFillsThePanelFromTheServerSavesTheListOpensAnAppAndCloseGoesBackToTheGame()
    {
        GameRun.Start();
        GameController gc = GameRun.Find<GameController>();
        OpenPanel();

        Assert.Equal(GameMode.MoreGame, gc.gameMode);
        Assert.Single(Requests("/apps.xml"));
        // One apps.xml fetch, then one lookup and one thumbnail request for each of the three
        // apps.
        Assert.Equal(3, Requests("/lookup").Count);
        Assert.Equal(3, Requests("/thumbnails/").Count);
        // The fetched list is saved as defaultAppData.xml in the working directory, with prices
        // and thumbnail bytes.
        AppData[] saved = XMLSerializer.DeserializeObject<AppData[]>("defaultAppData.xml");
        Assert.Equal(new[] { "Bubble Garden", "Kite Harbor", "Leaf Puzzle" }, saved.Select(a => a.name));
        Assert.Equal(new[] { 0f, 0.99f, 1.99f }, saved.Select(a => a.price));
        Assert.All(saved, a => Assert.NotEmpty(a.thumbnailData));
        AppStatusButton[] buttons = Buttons();
        Assert.Equal(new[] { "Bubble Garden", "Kite Harbor", "Leaf Puzzle" }, Names(buttons));
        Assert.All(buttons, b => Assert.NotSame(AppStatusPanelController.DefaultThumbnail, b.renderer.material.mainTexture));
        // The second material shows the default free texture only for the app priced 0.
        Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.renderer.materials[1].mainTexture == b.t_defaultFreeTexture));

        Touches.Tap("AppButton(Clone)");
        Assert.Contains("In-App Promotion Panel - Select A Not-Yet-Bought App", FlurryController.EventNames());

        Touches.Tap("ClosePanel");
        Assert.False(GameRun.Active("AppStatusPanel"));
        Assert.Equal(GameMode.Game, gc.gameMode);
        // The private _openedAppStatus flag is read by reflection and must be false after closing.
        // The FoodMode tap then confirms the game buttons switch modes again.
        Assert.False((bool)typeof(GamePlayButtonController).GetField("_openedAppStatus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameRun.Find<GamePlayButtonController>()));
        Touches.Tap("FoodMode");
        Assert.Equal(GameMode.FoodMode, gc.gameMode);
    }

    [Fact]
    public void OfflineThePanelShowsTheDefaultListCopiedOnceAndAfterAFetchTheSavedOne()
    {
        _server.Stop();
        string dir = GameRun.Start();
        OpenPanel();
        // Offline, the panel shows the built-in sample list with the default thumbnail, and the
        // Inited key records the copy.
        Assert.Equal(new[] { "Sample Puzzle", "Sample Paint", "Sample Piano" }, Names(Buttons()));
        Assert.All(Buttons(), b => Assert.Same(AppStatusPanelController.DefaultThumbnail, b.renderer.material.mainTexture));
        Assert.Equal(1, PlayerPrefs.GetInt(Inited, 0));

        // One online run fetches and saves the server's list, and the next offline run shows that
        // saved list with real thumbnails.
        StartServer(null);
        GameRun.Restart(dir);
        OpenPanel();
        _server.Stop();
        GameRun.Restart(dir);
        OpenPanel();
        Assert.Equal(new[] { "Bubble Garden", "Kite Harbor", "Leaf Puzzle" }, Names(Buttons()));
        Assert.All(Buttons(), b => Assert.NotSame(AppStatusPanelController.DefaultThumbnail, b.renderer.material.mainTexture));
    }

    [Fact]
    public void OnIPhoneTheStartOpensThePanelWithItsAppsFromTheDocumentsFolder()
    {
        _server.Stop();
        // On the IPhonePlayer platform with the server down, the panel is open right after start
        // and shows the sample list.
        GameRun.Start("IPhonePlayer", false);
        Assert.True(GameRun.Active("AppStatusPanel"));
        Assert.Equal(new[] { "Sample Puzzle", "Sample Paint", "Sample Piano" }, Names(Buttons()));
    }

    [Fact]
    public void TheGeneratorMenusReadTheListWithItsThumbnailsAndWriteItBack()
    {
        GameRun.Start();
        OpenPanel();
        DefaultAppDataGenerator gen = GameRun.Find<DefaultAppDataGenerator>();

        // fetchAppData reads the saved list and loads a thumbnail for each entry.
        gen.fetchAppData();
        Assert.Equal(new[] { "Bubble Garden", "Kite Harbor", "Leaf Puzzle" }, gen.appDataFactor.Select(f => f.appData.name));
        Assert.All(gen.appDataFactor, f => Assert.NotNull(f.thumbnail));
        // The file is deleted first, so genAndReplaceXML has to write it anew.
        File.Delete("defaultAppData.xml");
        gen.genAndReplaceXML();
        AppData[] written = XMLSerializer.DeserializeObject<AppData[]>("defaultAppData.xml");
        Assert.Equal(new[] { "Bubble Garden", "Kite Harbor", "Leaf Puzzle" }, written.Select(a => a.name));
        Assert.All(written, a => Assert.NotEmpty(a.thumbnailData));

        // An entry read without thumbnail bytes is written back too.
        written[1].thumbnailData = null;
        XMLSerializer.SerializeObject<AppData[]>(written, "defaultAppData.xml");
        gen.fetchAppData();
        gen.genAndReplaceXML();
        // The null-conditional means an entry written back as null fails the name comparison
        // instead of throwing.
        Assert.Equal(new[] { "Bubble Garden", "Kite Harbor", "Leaf Puzzle" }, XMLSerializer.DeserializeObject<AppData[]>("defaultAppData.xml").Select(a => a?.name));
    }

    [Fact]
    public void TheInstallReportFailedWithTheServerDownIsSentOnTheNextStartAndOnlyOnce()
    {
        _server.Stop();
        string dir = GameRun.Start();
        // Offline, the report fails and CallHomeSubmitted stays unset, so the next start tries
        // again.
        Assert.False(PlayerPrefs.HasKey("CallHomeSubmitted"));

        StartServer(null);
        GameRun.Restart(dir);
        // Exactly one request under /api/ reaches the server, and the server answers it with
        // status 200.
        ReceivedRequest report = Assert.Single(Requests("/api/"));
        Assert.Equal("/api/partner/newInstallations/", report.Path);
        Assert.Equal(200, report.Status);
        JsonElement json = JsonDocument.Parse(report.Body).RootElement;
        Assert.Equal("Android OS", json.GetProperty("device").GetProperty("osName").GetString());
        Assert.Equal(SystemInfo.operatingSystem, json.GetProperty("device").GetProperty("osVer").GetString());
        Assert.Equal("and:packageName:com.example.cuby", json.GetProperty("appId").GetString());
        Assert.Equal(File.ReadAllText(Path.Combine(dir, "device_id")), json.GetProperty("user").GetProperty("and:deviceId").GetString());
        Assert.Equal(1, PlayerPrefs.GetInt("CallHomeSubmitted", 0));

        // The recorded requests are cleared so the restart below is checked on its own: with the
        // key set, no report is sent.
        _server.ClearRequests();
        GameRun.Restart(dir);
        Assert.Empty(Requests("/api/"));
    }
}
