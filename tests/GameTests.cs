/*
 * xUnit tests that boot scene Main on the stub engine, drive it with Actions strings on game time
 * and check what a player would see: each screen's Animator trigger, UI components found by name,
 * lines printed to the captured output and the saved PlayerPrefs. xUnit builds a new instance for
 * each test, so the constructor gives every test its own prefs file and output, then boots at time
 * 0. ToTitle, StartGame and Play build on one another, so a test reaches a phase by replaying the
 * screens and answers that lead to it. Some tests also set state or read results straight from the
 * managers' singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Scene Main as the start builds it, played with a player's actions on game time, from fresh PlayerPrefs.
public class GameTests
{
    /// <summary>
    /// Every line PlayerLoop.Print writes lands here as "[time] message"; Played and the sound,
    /// particle, error, quit and scene-load checks search this text.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // A new file that does not exist yet, so GetInt returns its defaults and no saved
        // firstGame leaks from another test or from the user's own prefs.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        PlayerLoop.output = output;
        // Registration has to come first: Boot looks the scene builder up by name, and an
        // unregistered name throws.
        MainScene.Register();
        PlayerLoop.Boot("Main");
    }

    static void Do(params string[] actions)
    {
        foreach (var action in actions) Actions.Do(action);
    }

    static T Get<T>(string name) => Actions.Find(name).GetComponent<T>();
    static string Trigger(string screen) => Get<Animator>(screen).lastTrigger;
    static bool Shown(string name) => Actions.Find(name).activeInHierarchy;
    static string Text(string name) => Actions.Find(name).GetComponentInChildren<TextMeshProUGUI>().text;
    /// <summary>
    /// The "] " ties the id to the start of a message after the time stamp and ": play" closes it,
    /// so Played("S0/0") does not match "] S0/00: play".
    /// </summary>
    bool Played(string id) => output.ToString().Contains("] " + id + ": play");

    static void ToTitle()
    {
        Do("wait 1", "click WarningScreen.continueBTN", "wait 1");
    }

    static void StartGame(string identifier = "")
    {
        ToTitle();
        Do("click TitleScreen.startBTN", "wait 1", "type FormScreen.identifierField " + identifier, "click FormScreen.continueBTN", "wait 1");
    }

    // Plays on as a player would, picking the letters in turn, until done; then leaves questions alone.
    static void Play(string letters, Func<bool> done)
    {
        int next = 0;
        // 3000 steps bound the run; if done never holds, the loop ends and the Assert.True below
        // fails the test instead of hanging it.
        for (int step = 0; step < 3000 && !done(); step++)
        {
            var hud = Trigger("HUD");
            // A letter clicks the button at its offset from 'A', so "C" clicks choiceButtons[2]
            // and "E" choiceButtons[4].
            if (Trigger("ChoiceScreen") == "Open" && next < letters.Length) Do("wait 2.5", "click ChoiceScreen.choiceButtons[" + (letters[next++] - 'A') + "]");
            else if (Trigger("AnswerScreen") == "Open") Do("click AnswerScreen.continueBTN");
            else Do(hud == "Tap" ? "tap" : hud == "Swipe" ? "swipe" : hud == "Hold" ? "hold 2" : "wait 0.1");
        }
        Assert.True(done());
    }

    [Fact]
    public void WarningScreenComesFirstAndOpensTheTitle()
    {
        Do("wait 1");
        Assert.Equal("Open", Trigger("WarningScreen"));
        Do("click WarningScreen.continueBTN");
        // Right after the click the title still has no trigger; it opens only once game time moves
        // on.
        Assert.Null(Trigger("TitleScreen"));
        Do("wait 1");
        Assert.Equal("Close", Trigger("WarningScreen"));
        Assert.Equal("Open", Trigger("TitleScreen"));
    }

    [Fact]
    public void FirstGameSwitchTogglesAndStartSavesIt()
    {
        ToTitle();
        Assert.True(GameManager.Instance.isFirstGame);
        Do("click TitleScreen.firstGameToggle", "wait 1");
        Assert.False(GameManager.Instance.isFirstGame);
        Assert.False(Shown("TitleScreen.firstGameInstructions"));
        Assert.Equal(1, ((RectTransform)Actions.Find("TitleScreen.firstGameSwitch").transform).pivot.x);
        Assert.NotEqual(Color.white, Get<Image>("TitleScreen.firstGameSwitch").color);
        Assert.Contains("switchOffSound: play", output.ToString());
        Do("click TitleScreen.firstGameToggle", "wait 1");
        Assert.True(GameManager.Instance.isFirstGame);
        Assert.True(Shown("TitleScreen.firstGameInstructions"));
        Assert.Equal(Color.white, Get<Image>("TitleScreen.firstGameSwitch").color);
        Assert.Contains("switchOnSound: play", output.ToString());
        Do("click TitleScreen.startBTN");
        // The default 3 is neither value the game saves, so this proves a 1 was written when the
        // game started.
        Assert.Equal(1, PlayerPrefs.GetInt("firstGame", 3));
    }

    [Fact]
    public void SavedSwitchReadsAsNotAFirstGame()
    {
        // Either saved value, 1 or 0, gives isFirstGame false and the toggle off once a reboot
        // reads it.
        foreach (var saved in new[] { 1, 0 })
        {
            PlayerPrefs.SetInt("firstGame", saved);
            PlayerLoop.Boot("Main");
            Do("wait 0.1");
            Assert.False(GameManager.Instance.isFirstGame);
            Assert.False(Get<Toggle>("TitleScreen.firstGameToggle").isOn);
        }
    }

    [Fact]
    public void CreditsOpenAndBackReturnsToTheTitle()
    {
        ToTitle();
        Do("click TitleScreen.creditsBTN", "wait 1");
        Assert.Equal("Open", Trigger("CreditsScreen"));
        Do("click CreditsScreen.backBTN", "wait 1");
        Assert.Equal("Close", Trigger("CreditsScreen"));
        Assert.Equal("Open", Trigger("TitleScreen"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        ToTitle();
        Do("click TitleScreen.quitBTN");
        Assert.True(PlayerLoop.hasQuit);
        Assert.Contains("] quit", output.ToString());
    }

    [Fact]
    public void FormStoresTheIdentifierAndStartsTheGame()
    {
        StartGame("ana");
        Assert.Equal("ana", ReadAndWriteDatas.instance.datas.identifier);
        Assert.Equal("Open", Trigger("HUD"));
        Assert.True(Played("S0/00"));
    }

    [Fact]
    public void SequencesChainByTheirOutput()
    {
        StartGame();
        Play("BEBED", () => Trigger("RecapScreen") == "Open");
        var played = Regex.Matches(output.ToString(), @"\] (S\d/\d\d(/\w)?): play").Select(match => match.Groups[1].Value);
        Assert.Equal(new[] { "S0/00", "S0/01", "S0/02/B", "S1/01", "S1/02/E", "S2/00", "S2/03", "S2/01", "S2/02/B", "S3/00", "S3/01", "S3/02/E", "S4/01", "S4/02/D", "S4/03", "S5/00/B" }, played);
    }

    [Fact]
    public void QuestionScreenPopsItsChoicesAndStoresTheClickedOne()
    {
        StartGame();
        Play("", () => Trigger("ChoiceScreen") == "Open");
        Do("wait 2.5");
        Assert.Equal(TextsDatas.questionsDatas["S0/01"], Text("ChoiceScreen.questionText"));
        Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(0, 5).Select(i => Shown("ChoiceScreen.choiceButtons[" + i + "]")));
        Assert.Equal(TextsDatas.choicesDatas["S0/02/B"], Text("ChoiceScreen.choiceButtons[1]"));
        Assert.Equal(2, Regex.Matches(output.ToString(), "popSound: play pop").Count);
        Do("click ChoiceScreen.choiceButtons[1]", "click ChoiceScreen.choiceButtons[0]", "wait 1");
        Assert.Equal(Sequence.CHOICE.B, ReadAndWriteDatas.instance.datas.answerQ1);
        Assert.True(Played("S0/02/B"));
        Assert.DoesNotContain("error", output.ToString());
    }

    [Fact]
    public void CountdownPicksTheDefaultOutsideAFirstGameOnly()
    {
        StartGame();
        Play("", () => Shown("ChoiceScreen.infinitySign"));
        // In a first game the infinity sign shows, and even 40 s leave the question open with the
        // timer fill at 0.
        Do("wait 40");
        Assert.Equal("Open", Trigger("ChoiceScreen"));
        Assert.Equal(0, Get<Image>("ChoiceScreen.chronoFill").fillAmount);

        // The first start saved firstGame, so this second boot is not a first game and the
        // countdown runs.
        PlayerLoop.Boot("Main");
        StartGame();
        Play("A", () => Played("S1/01") && Get<AudioSource>("heating").isPlaying);
        // The question closes between 29.8 s and 30.1 s, leaving the timer fill at 1 and storing
        // the default E as the second answer.
        Do("wait 29.8");
        Assert.Equal("Open", Trigger("ChoiceScreen"));
        Do("wait 0.3");
        Assert.Equal("Close", Trigger("ChoiceScreen"));
        Assert.Equal(1, Get<Image>("ChoiceScreen.chronoFill").fillAmount);
        Assert.Equal(Sequence.CHOICE.E, ReadAndWriteDatas.instance.datas.answerQ2);
    }

    [Fact]
    public void AnswerTypesAreTalliedByList()
    {
        StartGame();
        // S1 C reappraisal; S2 B and S3 E suppression; S4 A neither.
        Play("ACBEA", () => Played("S4/02/A"));
        // Four questions are tallied, S1 to S4: one reappraisal gives 1/4 = 0.25 and two
        // suppressions give 2/4 = 0.5; the S0 answer is left out.
        Assert.Equal(0.25f, SequenceManager.Instance.answerTypeCognitiveReevaluationRatio);
        Assert.Equal(0.5f, SequenceManager.Instance.answerTypeEmotionalSupressionRatio);
    }

    [Fact]
    public void AnswerScreenShowsTheRightAnswersOrTheCommentary()
    {
        PlayerPrefs.SetInt("firstGame", 0);
        PlayerLoop.Boot("Main");
        StartGame();
        // Answering B to S1 lists S1/02/B and S1/02/C as the two right answers; the know-more
        // button swaps them for the commentary.
        Play("AB", () => Trigger("AnswerScreen") == "Open");
        Assert.Equal(TextsDatas.choicesDatas["S1/02/B"], Text("AnswerScreen.answerAText"));
        Assert.Equal(TextsDatas.choicesDatas["S1/02/C"], Text("AnswerScreen.answerBText"));
        Assert.True(Shown("AnswerScreen.answerBText"));
        Assert.False(Shown("AnswerScreen.commentaryText"));
        Do("click AnswerScreen.clickToKnowMoreBTN");
        Assert.True(Shown("AnswerScreen.commentaryText"));
        Assert.False(Shown("AnswerScreen.answerAText"));
        Do("click AnswerScreen.continueBTN", "wait 1");
        Assert.True(Played("S1/03"));
    }

    [Fact]
    public void AnswerScreenHidesTheSecondBoxForASingleRightAnswer()
    {
        Do("wait 0.1");
        // Called straight on the manager with no game started; S3 has one right answer, C, so box
        // A holds it and box B stays hidden.
        GameManager.Instance.SetModeAnswer("S3/02/A");
        Assert.Equal(TextsDatas.choicesDatas["S3/02/C"], Text("AnswerScreen.answerAText"));
        Assert.False(Shown("AnswerScreen.answerBText"));
    }

    [Fact]
    public void TapsFillTheRevisionWorkBar()
    {
        StartGame();
        Play("AA", () => Trigger("HUD") == "Tap");
        // After 29 of the 30 taps the bar holds 29/30 of 0.125, about 0.1208, compared to 4
        // decimals; the 30th tap ends the phase.
        for (int i = 0; i < 29; i++) Do("tap");
        Assert.Equal("Tap", Trigger("HUD"));
        Assert.Equal(0.125f * 29 / 30, Get<Image>("HUD.revisionWorkFiller").fillAmount, 4);
        Do("tap");
        Assert.Equal("StopTap", Trigger("HUD"));
        Do("wait 1.1");
        Assert.Equal(0.125f, Get<Image>("HUD.revisionFiller").fillAmount, 4);
        Assert.Equal(0.125f, GameManager.Instance.revisionRatio, 4);
        Assert.True(Played("S2/00"));
    }

    [Fact]
    public void SwipesEndTheGiveUpPhase()
    {
        StartGame();
        Play("AE", () => Trigger("HUD") == "Swipe");
        // A tap during the swipe phase is the wrong input and sets off badJobParticles.
        Do("tap");
        Assert.Contains("badJobParticles: play", output.ToString());
        // Fourteen swipes keep the phase going; the fifteenth ends it and S2/01 plays.
        for (int i = 0; i < 14; i++) Do("swipe");
        Assert.Equal("Swipe", Trigger("HUD"));
        Do("swipe");
        Assert.Equal("StopSwipe", Trigger("HUD"));
        Assert.True(Played("S2/01"));
    }

    [Fact]
    public void HoldsFillTheFocusBarAndAnEarlyReleaseCountsNothing()
    {
        StartGame();
        Play("AEAA", () => Trigger("HUD") == "Hold");
        // A 1 s hold is let go early: it sets off the bad particles, and five full holds are still
        // needed afterwards.
        Do("hold 1");
        Assert.Contains("badJobParticles: play", output.ToString());
        // Four 2 s holds leave the phase open; the fifth fills the focus bar to 1 and ends it with
        // the multiplier at X2.
        for (int i = 0; i < 4; i++) Do("hold 2");
        Assert.Equal("Hold", Trigger("HUD"));
        Do("hold 2", "wait 1.1");
        Assert.Equal("StopHold", Trigger("HUD"));
        Assert.Equal(1, Get<Image>("HUD.focusFiller").fillAmount);
        Assert.Equal("X2", Text("HUD.focusText"));
    }

    [Fact]
    public void FocusMultiplierRisesAndFallsAndAFullBarEndsTheWork()
    {
        StartGame();
        Play("AA", () => Played("S2/00"));
        Do("wait 1");
        // Right after the first work phase the focus text reads 0; by S3/07 it has risen to X4.
        Assert.Equal("0", Text("HUD.focusText"));
        Play("AC", () => Played("S3/07"));
        Assert.Equal("X4", Text("HUD.focusText"));
        int taps = 0;
        for (; Trigger("HUD") == "Tap"; taps++) Do("tap");
        // At X4 the bar fills in 27 taps rather than the 30 of the plain case; the full bar ends
        // the phase with revisionRatio at 1 and the multiplier back at X2.
        Assert.Equal(27, taps);
        Do("wait 1.1");
        Assert.Equal("X2", Text("HUD.focusText"));
        Assert.Equal(1, GameManager.Instance.revisionRatio);
    }

    [Fact]
    public void AnguishTakesNoInputAndPlaysThrough()
    {
        StartGame();
        Play("AEA", () => Played("S3/00"));
        // Only output printed after this point is searched, so particles from earlier phases do
        // not count.
        var before = output.ToString().Length;
        Do("tap", "hold 1", "swipe", "wait 1");
        Assert.DoesNotContain("JobParticles", output.ToString().Substring(before));
        Assert.True(Played("S3/01"));
    }

    [Fact]
    public async Task EndPostsTheResultsOverTlsOnlyWhenAnIdentifierWasTyped()
    {
        // Port 0 lets the system pick a free port; the listener then acts as the proxy that any
        // HttpClient without its own proxy goes through.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        // The research host's certificate, trusted by this user for the test.
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=survey.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        // The host name also goes into a subject alternative name, which TLS host-name checks
        // match against.
        names.AddDnsName("survey.example");
        request.CertificateExtensions.Add(names.Build());
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        using var trusted = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        trusted.Open(OpenFlags.ReadWrite);
        // Added to the current user's root store so the client's chain check accepts it; the
        // finally removes it even when an assertion fails.
        trusted.Add(certificate);
        try
        {
            // Receive blocks on accept and on reads, so it runs on the thread pool while the game
            // plays on this thread.
            var received = Task.Run(() => Receive(server, certificate));
            StartGame("ana");
            Play("BACDE", () => Trigger("RecapScreen") == "Open");
            var form = HttpUtility.ParseQueryString(await received.WaitAsync(TimeSpan.FromSeconds(5)));
            // "1erEnvoi" must read 1, and q1 to q5 the five letters in the order they were played.
            Assert.Equal(new[] { "ana", "1", "B", "A", "C", "D", "E" }, new[] { "identifier", "1erEnvoi", "q1", "q2", "q3", "q4", "q5" }.Select(field => form[field]));
            Assert.NotEmpty(form["date"]);
        }
        finally
        {
            trusted.Remove(certificate);
        }

        PlayerLoop.Boot("Main");
        StartGame();
        Play("BACDE", () => Trigger("RecapScreen") == "Open");
        // With no identifier typed, no connection reached the listener at all.
        Assert.False(server.Pending());
        server.Stop();
    }

    // Takes the tunnel to the research host, opens TLS there, reads one posted form and answers 200.
    static string Receive(TcpListener server, X509Certificate2 certificate)
    {
        using var client = server.AcceptTcpClient();
        var tunnel = client.GetStream();
        // HTTPS through a proxy opens with a plain CONNECT, and the client sends nothing more
        // until the 200, so this first reader cannot swallow any TLS bytes in its buffer.
        Assert.Equal("CONNECT survey.example:443 HTTP/1.1", Head(new StreamReader(tunnel, Encoding.ASCII)).First());
        tunnel.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
        using var stream = new SslStream(tunnel);
        stream.AuthenticateAsServer(certificate);
        var reader = new StreamReader(stream, Encoding.ASCII);
        // "Content-Length:" is 15 characters, so Substring(15) leaves the number with its leading
        // space, which int.Parse accepts.
        var length = int.Parse(Head(reader).First(line => line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Substring(15));
        var body = new char[length];
        // With ASCII, characters and bytes match one to one, so Content-Length characters make up
        // the whole body.
        reader.ReadBlock(body, 0, length);
        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n"));
        return new string(body);
    }

    static List<string> Head(StreamReader reader)
    {
        var lines = new List<string>();
        // Reading stops at the first empty line, which ends the HTTP headers.
        for (string line; (line = reader.ReadLine()) != "";) lines.Add(line);
        return lines;
    }

    [Fact]
    public void EndingFollowsTheRevisionLevel()
    {
        // Each case reboots, so fresh managers decide: full revision gives ending A, none gives B,
        // half gives C.
        foreach (var (revision, ending) in new[] { (1f, Sequence.CHOICE.A), (0f, Sequence.CHOICE.B), (0.5f, Sequence.CHOICE.C) })
        {
            PlayerLoop.Boot("Main");
            Do("wait 0.1");
            // An empty identifier stands for a game where none was typed, the case in which the
            // TLS test sees no post.
            ReadAndWriteDatas.instance.datas.identifier = "";
            GameManager.Instance.revisionRatio = revision;
            GameManager.Instance.EndGame();
            Assert.Equal(ending, SequenceManager.Instance.NextChoice);
        }
    }

    [Fact]
    public void RecapAnimatesAndMenuReloadsTheScene()
    {
        StartGame();
        // The STRESS phase revises 0.125; S2 B and S3 E suppression, S4 D reappraisal.
        Play("BABED", () => Trigger("RecapScreen") == "Open");
        // The recap opens with the slider at 0.5 and the revision bar empty; 4.6 s later they have
        // animated to 0.625 and 0.125.
        Assert.Equal(0.5f, Get<Slider>("RecapScreen.answerTypeSlider").value);
        Assert.Equal(0, Get<Image>("RecapScreen.revisionFiller").fillAmount);
        Do("wait 4.6");
        Assert.Equal(0.625f, Get<Slider>("RecapScreen.answerTypeSlider").value, 4);
        Assert.Equal(0.125f, Get<Image>("RecapScreen.revisionFiller").fillAmount, 4);
        Do("click RecapScreen.menuBTN", "wait 1");
        // Two loads in the log, the boot and the menu's reload; the fresh scene's recap Animator
        // has no trigger yet.
        Assert.Equal(2, Regex.Matches(output.ToString(), "scene Main loaded").Count);
        Assert.Equal("Open", Trigger("WarningScreen"));
        Assert.Null(Trigger("RecapScreen"));
    }

    [Fact]
    public void ASecondManagerLeavesTheFirstInPlace()
    {
        Do("wait 0.1");
        var managers = new MonoBehaviour[] { GameManager.Instance, UIManager.Instance, SequenceManager.Instance, InteractiveManager.Instance };
        // AddComponent wakes each duplicate at once, as no scene is being built; a frame later the
        // old singletons still answer and the duplicate object is gone.
        foreach (var manager in managers) new GameObject("duplicate").AddComponent(manager.GetType());
        Do("wait 0.1");
        Assert.Equal(managers, new MonoBehaviour[] { GameManager.Instance, UIManager.Instance, SequenceManager.Instance, InteractiveManager.Instance });
        Assert.Null(Actions.Find("duplicate"));
    }

    [Fact]
    public void RoomPropsMove()
    {
        Do("wait 1");
        // Blade spin and fan sway are read as world Euler angles after 1 s, then compared again
        // after 150 × 0.04 = 6 s more.
        var blades = Actions.Find("EnvironementManager.fanBlades").transform.eulerAngles.z;
        var sway = Actions.Find("EnvironementManager.fanRotator").transform.eulerAngles.y;
        var lamps = new[] { "modem", "playstation", "computer" }.Select(lamp => Get<Renderer>("EnvironementManager." + lamp).material).ToArray();
        var seen = new HashSet<(int, bool)>();
        for (int frame = 0; frame < 150; frame++)
        {
            Do("wait 0.04");
            for (int lamp = 0; lamp < lamps.Length; lamp++) seen.Add((lamp, lamps[lamp].IsKeywordEnabled("_EMISSION")));
        }
        // Six pairs means each of the three lamps was seen with its emission both on and off
        // during those steps.
        Assert.Equal(6, seen.Count);
        Assert.NotEqual(blades, Actions.Find("EnvironementManager.fanBlades").transform.eulerAngles.z);
        Assert.NotEqual(sway, Actions.Find("EnvironementManager.fanRotator").transform.eulerAngles.y);
    }
}
