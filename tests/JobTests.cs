/*
 * Drives the game scene end to end, one test per job, through Session. Each test starts a session,
 * sometimes seeded with prefs lines such as passedTutorial=1, and feeds it host commands: clicks,
 * touches, toggles, focus changes and frame steps. It then checks the printed output, the saved
 * prefs and the live objects reached through Engine and the Current instances. Session.Child runs
 * commands against a given prefs file and returns what was printed, so two calls on one file show
 * what a relaunch keeps. Frame counts are read as 60 per second, which is what the counter and
 * speed checks expect.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, through the scene of src/GameScene.cs as the example drives it.</summary>
public class JobTests
{
    /// <summary>
    /// Score of the live run, read anew on each access, so Steer conditions see every change.
    /// </summary>
    static int Score
    {
        get { return PlayerStatusController.Current.Score; }
    }

    [Fact]
    public void Job01_StartShowsHomeRunsAndCountsLaunches()
    {
        // A fresh temporary prefs file, so the first launch finds no counter and the second Child
        // call on the same file shows what a relaunch keeps.
        string prefs = Path.GetTempFileName();
        string first = Session.Child(prefs, "state", "frames 120", "state");
        // The trailing newline requires the line to end at the name, so a button listed with a
        // suffix such as (disabled) would not count.
        foreach (string name in new[] { "Play", "Setting", "LeaderBoard", "Achievements", "Rate", "MoreGame", "LikePage", "SwitchLeft", "SwitchRight" }) {
            Assert.Contains("button " + name + "\n", first);
        }
        // The dog first stands at -3.50; after the 120 home-screen frames the second dump puts it
        // between 9.00 and 9.99, so it keeps running behind the menu.
        Assert.Contains("dog 1 at 0.00 -3.50", first);
        Assert.Matches(@"dog 1 at 0\.00 9\.\d\d", first);
        Assert.Contains("[audio] SoundManager plays", first);
        Assert.Contains("[analytics] session started", first);
        // The first launch on an empty file stores launchCounter=1, and a second launch of one
        // frame raises it to 2.
        Assert.Contains("launchCounter=1", File.ReadAllText(prefs));
        Session.Child(prefs, "frames 1");
        Assert.Contains("launchCounter=2", File.ReadAllText(prefs));
    }

    [Fact]
    public void Job02_TutorialTeachesEachStepAndSavesItPassed()
    {
        // No prefs lines, so the tutorial counts as not passed and Play opens it.
        Session s = new Session();
        s.Run("click Play", "frames 1");
        Assert.Equal("HOLD LEFT", Session.Text("Tip"));
        Assert.Equal("WELCOME TO TUTORIAL MODE", Session.Text("Comment"));
        // A touch at x 980 is on the right side; during HOLD LEFT it must leave the dog at x 0.
        s.Run("touch 980 900", "frames 20", "touch up");
        Assert.Equal(0f, Session.Dog.x);
        // Steering toward x -3 must reach the HOLD RIGHT step within 60 frames, with the dog past
        // -2.5, the partial-pass sound played and GOOD shown.
        Assert.True(s.Steer(() => -3f, () => Session.Text("Tip") == "HOLD RIGHT", 60));
        Assert.True(Session.Dog.x < -2.5f);
        Assert.Contains("[audio] PassTutorialPartially plays", s.Output);
        Assert.Equal("GOOD", Session.Text("Comment"));
        // Holding right moves on to the catch step, praised GREAT.
        Assert.True(s.Steer(() => 3f, () => Session.Text("Tip") == "CATCH THE CHICKEN", 60));
        Assert.Equal("GREAT", Session.Text("Comment"));
        // Chasing the chicken finishes the catch step; tiles appear only with the dodge step.
        Assert.True(s.Steer(Session.Chase, () => Session.Text("Tip") == "DODGE THE OBSTACLES", 900));
        Assert.Equal("NICE JOB", Session.Text("Comment"));
        Assert.Contains("tile at", s.State());
        // Game time is taken here so the dodge step can be timed: it lasts about 10.5 s, between
        // 10.45 and 10.55, before EXCELLENT shows.
        double start = Engine.Time;
        Assert.True(s.Steer(Session.Chase, () => Session.Text("Comment") == "EXCELLENT", 700));
        Assert.InRange(Engine.Time - start, 10.45, 10.55);
        // Passing the last step shows the exit tip, logs passTutorial and saves passedTutorial=1.
        Assert.Equal("YOU'RE READY\nTAP TO EXIT TUTORIAL", Session.Text("Tip"));
        Assert.Contains("[analytics] passTutorial", s.Output);
        Assert.Contains("passedTutorial=1", s.PrefsText);
        // A tap then leaves the tutorial for Wait, with the home Play button back.
        s.Run("touch 540 900", "frames 1", "touch up");
        Assert.Equal(GameState.Wait, Session.Now);
        Assert.NotNull(Session.Find("Play"));
    }

    [Fact]
    public void Job02_TutorialFailureTellsTheCauseAndATapRestarts()
    {
        Session s = new Session();
        s.Run("click Play");
        // PassTheMoveSteps clears the hold steps; doing nothing afterwards lets the chicken escape
        // within 600 frames.
        Assert.True(s.PassTheMoveSteps());
        Assert.True(s.FramesUntil(GameState.Over, 600));
        Assert.Equal("GAME OVER!", Session.Text("Comment"));
        Assert.Equal("DON'T LET THE CHICKEN ESCAPE\nTAP TO RESTART", Session.Text("Tip"));
        // failTutorial carries both counters and reason=Miss.
        Assert.Matches(@"\[analytics\] failTutorial launchCounter=\d+ trialCounter=\d+ reason=Miss", s.Output);
        // A tap restarts the tutorial in Play at its first step, not at home.
        s.Run("touch 540 900", "frames 1", "touch up");
        Assert.Equal(GameState.Play, Session.Now);
        Assert.Equal("HOLD LEFT", Session.Text("Tip"));
    }

    [Fact]
    public void Job03_SkippingTheTutorialSavesItPassedAndReloads()
    {
        Session s = new Session();
        // Exiting during the tutorial counts as a skip: it logs clickSkipTutorial, saves the
        // tutorial as passed and returns to Wait.
        string skipped = s.Run("click Play", "click ExitTutorial");
        Assert.Matches(@"\[analytics\] clickSkipTutorial launchCounter=\d+ trialCounter=\d+", skipped);
        Assert.Contains("passedTutorial=1", s.PrefsText);
        Assert.Equal(GameState.Wait, Session.Now);
        // The next Play opens a normal run: no TutorialUI, and rows of tiles within 60 frames.
        s.Run("click Play", "frames 60");
        Assert.Null(Session.Find("TutorialUI"));
        Assert.Contains("tile at", s.State());
    }

    [Fact]
    public void Job04_ARunSteersCatchesAndSpeedsUp()
    {
        // passedTutorial=1 makes Play start a normal run directly, opening with the Bark sound.
        Session s = new Session("passedTutorial=1");
        Assert.Contains("[audio] Bark plays", s.Run("click Play"));
        // Single picks the one active chicken; inactive copies are left out.
        GameObject chicken = Engine.Objects.Single(go => go.GetComponent<PreyController>() != null && go.activeInHierarchy);
        float dogY = Session.Dog.y, chickenY = chicken.transform.position.y;
        // 30 frames are half a second: the dog climbs 5 (10 a second) and the chicken 2.5 (5 a
        // second), each within 0.05.
        s.Frames(30);
        Assert.InRange(Session.Dog.y - dogY, 4.95f, 5.05f);
        Assert.InRange(chicken.transform.position.y - chickenY, 2.45f, 2.55f);
        Assert.Null(Session.Find("Play"));
        // A touch at x 100 steers left; five frames at HunterSpeedX 12 move the dog 12 × 5/60 =
        // 1.0, to x -1.0.
        s.Run("touch 100 900", "frames 5", "touch up");
        Assert.InRange(Session.Dog.x, -1.01f, -0.99f);
        // Chase until the first catch, which plays CatchPrey.
        Assert.True(s.Steer(Session.Chase, () => Score == 1, 900));
        Assert.Contains("[audio] CatchPrey plays", s.Output);
        // Distinct heights of active tiles, lowest first; consecutive rows must be 8 apart, within
        // 0.01.
        float[] rows = Engine.Objects.Where(go => go.tag == "Tile" && go.activeInHierarchy).Select(go => go.transform.position.y).Distinct().OrderBy(y => y).ToArray();
        Assert.True(rows.Length >= 2);
        Assert.All(rows.Skip(1).Zip(rows, (upper, lower) => upper - lower), gap => Assert.InRange(gap, 7.99f, 8.01f));
        // The speed rises after the catch, not at it: steering on until HunterSpeedY passes 10
        // still leaves the score at 1, with speed 10.2 and difference 5.05.
        Assert.True(s.Steer(Session.Chase, () => DifficultyAdjuster.Current.HunterSpeedY > 10f, 300));
        Assert.Equal(1, Score);
        Assert.Equal(10.2f, DifficultyAdjuster.Current.HunterSpeedY, 3);
        Assert.Equal(5.05f, DifficultyAdjuster.Current.HunterPreySpeedDifference, 3);
        // The rise happens when the dog is level with a row, either this frame or one frame
        // earlier at 10.2/60 lower.
        Assert.True(HunterRepresenter.Current.Hunter.LinedUpWithTileSet || TilesManager.Current.CheckLinedUpWithTileSet(Session.Dog - new Vector3(0, 10.2f / 60f)));
        // The highest active chicken is the next one, placed GoldDistance ahead of the dog less at
        // most 0.2 already covered.
        float next = Engine.Objects.Where(go => go.GetComponent<PreyController>() != null && go.activeInHierarchy).Max(go => go.transform.position.y);
        Assert.InRange(next - Session.Dog.y, DifficultyAdjuster.Current.GoldDistance - 0.2f, DifficultyAdjuster.Current.GoldDistance);
    }

    [Fact]
    public void Job05_AHitShakesTheCameraThenShowsScoresAndSavesTheBest()
    {
        Session s = new Session("passedTutorial=1");
        // LeaderBoard signs in first, so the game over below can submit the score.
        s.Run("click LeaderBoard", "click Play");
        Assert.True(s.Steer(Session.Chase, () => Score == 1, 900));
        int frames = 0;
        // Step one frame at a time until HitTile plays, giving up after 600 frames.
        while (!s.Output.Contains("[audio] HitTile plays") && frames++ < 600) {
            s.Frames(1);
        }
        // Six frames after the hit the state is still Play, but the camera has left its y: the
        // shake.
        float cameraY = Camera.main.transform.position.y;
        s.Frames(6);
        Assert.Equal(GameState.Play, Session.Now);
        Assert.NotEqual(cameraY, Camera.main.transform.position.y);
        // Over follows within eight more frames; 15 further frames let the panel fill in score and
        // best, both 1.
        Assert.True(s.FramesUntil(GameState.Over, 8));
        s.Frames(15);
        Assert.Equal("1", Session.Text("OverScore"));
        Assert.Equal("1", Session.Text("OverHighScore"));
        Assert.Matches(@"\[analytics\] gameOver launchCounter=\d+ gameCounter=\d+ score=1 reason=Hit", s.Output);
        Assert.Contains("highScore=1", s.PrefsText);
        Assert.Contains("[play games] score 1 submitted", s.Output);
    }

    [Fact]
    public void Job06_AMissShowsThePopupThenTheOverPanel()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click Play");
        // Dodge keeps away from the chicken, so the run ends by a miss within 1200 frames.
        Assert.True(s.Steer(Session.Dodge, () => Session.Now == GameState.Over, 1200));
        Assert.Contains("[audio] Miss plays", s.Output);
        Assert.NotNull(Session.Find("PopupMiss"));
        // The miss popup is still up after 77 frames with the score not yet written, and gone by
        // 79, when OverScore reads 0.
        s.Frames(77);
        Assert.NotNull(Session.Find("PopupMiss"));
        Assert.Equal("", Session.Text("OverScore"));
        s.Frames(2);
        Assert.Null(Session.Find("PopupMiss"));
        Assert.Equal("0", Session.Text("OverScore"));
        Assert.Matches(@"\[analytics\] gameOver .*reason=Miss", s.Output);
    }

    [Fact]
    public void Job07_ReplayStartsOverAndHomeReloads()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click Play");
        // Without steering the run ends within 600 frames; 15 more pass before Replay is clicked,
        // as after each game over here.
        Assert.True(s.FramesUntil(GameState.Over, 600));
        s.Frames(15);
        // Replay starts Play with the dog back at (0, -3.5, 0), exactly one chicken at 0.00 5.63
        // and no tiles in the same dump.
        string replay = s.Run("click Replay", "state");
        Assert.Equal(GameState.Play, Session.Now);
        Assert.Equal(new Vector3(0f, -3.5f, 0f), Session.Dog);
        // clickReplay logs the finished game's counter and its score 0.
        Assert.Matches(@"\[analytics\] clickReplay launchCounter=\d+ gameCounter=\d+ score=0", replay);
        Assert.Single(Regex.Matches(replay, "chicken at 0.00 5.63"));
        Assert.DoesNotContain("tile at", replay);
        Assert.True(s.FramesUntil(GameState.Over, 600));
        s.Frames(15);
        // Home from the over panel returns to Wait, with Play shown again.
        s.Run("click Home");
        Assert.Equal(GameState.Wait, Session.Now);
        Assert.NotNull(Session.Find("Play"));
    }

    [Fact]
    public void Job08_FocusLossPausesAndResumeCountsDown()
    {
        Session s = new Session("passedTutorial=1");
        // Losing focus mid-run pauses the game and offers Resume.
        s.Run("click Play", "frames 30", "focus off");
        Assert.Equal(GameState.Pause, Session.Now);
        Assert.Contains("button Resume", s.State());
        // The dog's y is kept to check that 30 paused frames and the Resume click move nothing.
        float y = Session.Dog.y;
        s.Run("frames 30", "click Resume");
        Assert.Equal(y, Session.Dog.y);
        // Resume counts 3, 2, 1 at 60 frames each and stays paused; after the third 60 frames the
        // run plays and the counter is gone.
        Assert.Equal("3", Session.Text("Counter"));
        s.Frames(60);
        Assert.Equal("2", Session.Text("Counter"));
        s.Frames(60);
        Assert.Equal("1", Session.Text("Counter"));
        Assert.Equal(GameState.Pause, Session.Now);
        s.Frames(60);
        Assert.Equal(GameState.Play, Session.Now);
        Assert.Null(Session.Find("Counter"));
        // Six frames at 10 a second climb about 1.0, checked within 0.1.
        s.Frames(6);
        Assert.InRange(Session.Dog.y - y, 0.9f, 1.1f);
    }

    [Fact]
    public void Job09_TwentyPointsUnlockTheSecondDog()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click LeaderBoard", "click Play");
        // Chasing to 20 points within 9000 frames unlocks the 2nd bronze achievement during the
        // run.
        Assert.True(s.Steer(Session.Chase, () => Score == 20, 9000));
        Assert.Contains("[play games] achievement unlocked: achievement_2nd_bronze_medal", s.Output);
        Assert.True(s.FramesUntil(GameState.Over, 900));
        // After the run ends, 100 frames let the over panel show the unlock text.
        s.Frames(100);
        Assert.Equal("1 NEW DOGS\nUNLOCKED", Session.Text("Unlock"));
        // hunter1availability=2 marks the second dog playable; its medal, Medal2, replaces Medal1.
        Assert.Contains("hunter1availability=2", s.PrefsText);
        Assert.NotNull(Session.Find("Medal2"));
        Assert.Null(Session.Find("Medal1"));
    }

    [Fact]
    public void Job10_TheCarouselSwitchesWrapsAndRemembersTheDog()
    {
        // Dog index 1 is playable (2) and index 2 is on sale (1); later dogs stay locked.
        Session s = new Session("passedTutorial=1", "hunter1availability=2", "hunter2availability=1");
        // Each SwitchRight moves one dog along, and two frames let it settle before the dump.
        s.Run("click SwitchRight", "frames 2");
        Assert.Matches(@"dog 2 at 0\.00", s.State());
        Assert.NotNull(Session.Find("Play"));
        s.Run("click SwitchRight", "frames 2");
        // The on-sale dog shows its 50 HIGH SCORE target and Buy instead of Play; the locked dog
        // after it shows only the hint.
        Assert.Equal("50 HIGH SCORE", Session.Text("LockedText"));
        Assert.NotNull(Session.Find("Buy"));
        Assert.Null(Session.Find("Play"));
        s.Run("click SwitchRight", "frames 2");
        Assert.Equal("UNLOCK PREVIOUS DOG FIRST", Session.Text("LockedText"));
        Assert.Null(Session.Find("Buy"));
        // A fourth switch wraps back to the first dog.
        s.Run("click SwitchRight", "frames 2");
        Assert.Matches(@"dog 1 at 0\.00", s.State());
        // A 100-pixel drag right on the dog row at y 468 is too short to switch; a 400-pixel drag
        // left moves to the next dog.
        s.Run("touch 540 468", "frames 1", "touch 640 468", "frames 1", "touch up", "frames 10");
        Assert.Matches(@"dog 1 at 0\.00", s.State());
        s.Run("touch 540 468", "frames 1", "touch 140 468", "frames 1", "touch up", "frames 10");
        Assert.Matches(@"dog 2 at 0\.00", s.State());
        // Playing with the second dog saves its index, lastUsedHunter=1, and Home brings that dog
        // back on the carousel.
        s.Run("click Play");
        Assert.Contains("lastUsedHunter=1", s.PrefsText);
        s.Run("click Home", "frames 1");
        Assert.Matches(@"dog 2 at 0\.00", s.State());
    }

    [Fact]
    public void Job11_AnUnpaidPurchaseFails()
    {
        // Fresh prefs and no paying set: the second dog is on sale, Buy waits on the purchase tip
        // dialog, and ok lets the purchase fail.
        string shown = Session.Child(Path.GetTempFileName(), "click SwitchRight", "frames 2", "click Buy", "state", "ok", "frames 1", "state");
        // While the purchase waits, the locked text reads purchasing... and Buy is disabled.
        Assert.Contains("text LockedText: purchasing...", shown);
        Assert.Contains("button Buy (disabled)", shown);
        Assert.Contains("[dialog] PURCHASE TIP: Ad will be removed after purchasing 3 dogs", shown);
        Assert.Contains(": unpaid", shown);
        Assert.Contains(": Purchase failed!", shown);
        // Only the last dump, taken after the failure, must show the 20-point target and an
        // enabled Buy again.
        string after = shown.Substring(shown.LastIndexOf("state "));
        Assert.Contains("text LockedText: 20 HIGH SCORE", after);
        Assert.Contains("button Buy\n", after);
    }

    [Fact]
    public void Job11_PaidPurchasesUnlockDogsAndTheThirdRemovesAds()
    {
        // AdActivation=1 starts with ads on, so the third purchase can be seen removing them.
        Session s = new Session("passedTutorial=1", "AdActivation=1");
        // Paying is on only inside the try; the finally turns it off, so later tests on the shared
        // instance see unpaid purchases.
        AndroidInAppPurchaseManager.instance.SetPaying(true);
        try {
            // Each pass moves to the next dog on sale, buys it, answers the tip and closes the
            // success dialog; the loop stops once three purchases are counted, after dogs 1, 2 and
            // 3 are checked playable.
            for (int dog = 1; MyPaymentManager.PurchaseCount < 3; dog++) {
                s.Run("click SwitchRight", "frames 2", "click Buy", "ok", "frames 1");
                Assert.Contains("hunter" + dog + "availability=2", s.PrefsText);
                Assert.NotNull(Session.Find("Play"));
                Assert.Contains(": Succeeds! Thanks for purchasing.", s.Output);
                s.Run("ok");
            }
        } finally {
            AndroidInAppPurchaseManager.instance.SetPaying(false);
        }
        // A bought second dog unlocks the same achievement a score would; the third purchase saves
        // AdActivation=2.
        Assert.Contains("[play games] achievement unlocked: achievement_2nd_bronze_medal", s.Output);
        Assert.Contains(": Congratulation! Ads are removed.", s.Output);
        Assert.Contains("AdActivation=2", s.PrefsText);
        // ok closes the ads-removed dialog; the run then uses dog index 3, the last one bought,
        // and later runs print no [ads] line.
        s.Run("ok", "click Play");
        Assert.Equal(GameState.Play, Session.Now);
        Assert.Equal(3, HunterRepresenter.Current.Hunter.HunterIndex);
        string later = s.Run("click Home", "frames 1", "click Play");
        Assert.DoesNotContain("[ads]", later);
    }

    [Fact]
    public void Job12_RestoreUnlocksDogsUpToTheHighestRestored()
    {
        // A throwaway session sets the purchase manager up so that a paid purchase named restored
        // can fill its inventory.
        new Session();
        AndroidInAppPurchaseManager.instance.SetPaying(true);
        try {
            AndroidInAppPurchaseManager.instance.purchase("restored");
        } finally {
            AndroidInAppPurchaseManager.instance.SetPaying(false);
        }
        int restored = AndroidInAppPurchaseManager.instance.inventory.purchases.Count;
        // A second session restores: RestoringPanel shows for one frame and closes with a
        // completion message.
        Session s = new Session();
        s.Run("click Restore");
        Assert.NotNull(Session.Find("RestoringPanel"));
        s.Frames(1);
        Assert.Null(Session.Find("RestoringPanel"));
        Assert.Contains(": Restoration completed!", s.Output);
        // Dogs 0 through the restored count become playable, and the one after them goes on sale.
        for (int dog = 0; dog <= restored; dog++) {
            Assert.Contains("hunter" + dog + "availability=2", s.PrefsText);
        }
        Assert.Contains("hunter" + (restored + 1) + "availability=1", s.PrefsText);
        // ok leaves the home screen in Wait with the panel gone.
        s.Run("ok");
        Assert.Equal(GameState.Wait, Session.Now);
        Assert.Null(Session.Find("RestoringPanel"));
    }

    [Fact]
    public void Job13_SoundSettingsApplyAndStaySaved()
    {
        string prefs = Path.GetTempFileName();
        // Turning both toggles off stops the music and keeps Play from barking.
        string first = Session.Child(prefs, "toggle Music", "toggle Effect", "click Play");
        Assert.Contains("[audio] SoundManager stops", first);
        Assert.DoesNotContain("Bark", first);
        // A second launch on the same file plays no sound at all and shows both toggles off.
        string second = Session.Child(prefs, "state");
        Assert.DoesNotContain("[audio]", second);
        Assert.Contains("toggle Music off", second);
        Assert.Contains("toggle Effect off", second);
    }

    [Fact]
    public void Job13_SettingsSlideInAndBackSlidesOut()
    {
        Session s = new Session();
        // 13 frames finish the slide: the menu sits 768 to the left and the settings at 0; Back
        // mirrors it.
        s.Run("click Setting", "frames 13");
        Assert.Equal(-768f, Session.Find("MainMenu").GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(0f, Session.Find("Settings").GetComponent<RectTransform>().anchoredPosition.x);
        s.Run("click Back", "frames 13");
        Assert.Equal(0f, Session.Find("MainMenu").GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(768f, Session.Find("Settings").GetComponent<RectTransform>().anchoredPosition.x);
    }

    [Fact]
    public void Job14_CreditsRollAndATapReloads()
    {
        // Dog index 1 is playable and last used, yet the credits show dog 1 and hide both switch
        // buttons.
        Session s = new Session("hunter1availability=2", "lastUsedHunter=1");
        s.Run("click Credit", "frames 14");
        string shown = s.State();
        Assert.Matches(@"dog 1 at 0\.00", shown);
        Assert.DoesNotContain("SwitchLeft", shown);
        Assert.DoesNotContain("SwitchRight", shown);
        RectTransform credits = Session.Find("Credits").GetComponent<RectTransform>();
        // The credits sit at y 98 to 103 after 60 frames and at 0 to 5 after 1800.
        s.Frames(60);
        Assert.InRange(credits.anchoredPosition.y, 98f, 103f);
        s.Frames(1740);
        Assert.InRange(credits.anchoredPosition.y, 0f, 5f);
        // A tap after the roll brings the carousel back with SwitchLeft.
        s.Run("touch 540 900", "frames 1", "touch up");
        Assert.NotNull(Session.Find("SwitchLeft"));
    }

    [Fact]
    public void Job15_SignInShowsTheBoardAndUnlocksTheFirstAchievement()
    {
        string prefs = Path.GetTempFileName();
        // With a stored best of 7, the LeaderBoard sign-in submits 7 before any run.
        File.WriteAllText(prefs, "highScore=7\npassedTutorial=1\n");
        // 615 frames cover the unsteered run and the over panel before its own leaderboard and
        // achievements buttons are clicked.
        string shown = Session.Child(prefs, "click LeaderBoard", "click Achievements", "click Play", "frames 615", "click OverLeaderBoard", "click OverAchievements");
        Assert.Contains("[play games] signed in", shown);
        Assert.Contains("[play games] score 7 submitted to YOUR_LEADERBOARD_ID", shown);
        Assert.Contains("[play games] leaderboard YOUR_LEADERBOARD_ID: best 7", shown);
        // A first sign-in unlocks the first bronze achievement and saves firstHunterUnlocked=1.
        Assert.Contains("[play games] achievement unlocked: achievement_1st_bronze_medal", shown);
        Assert.Contains("[play games] achievements: achievement_1st_bronze_medal", shown);
        Assert.Contains("firstHunterUnlocked=1", File.ReadAllText(prefs));
        // Each view opens twice, once from home and once from the over panel.
        Assert.Equal(2, Regex.Matches(shown, @"\[play games\] leaderboard ").Count);
        Assert.Equal(2, Regex.Matches(shown, @"\[play games\] achievements: ").Count);
    }

    [Fact]
    public void Job16_BannersFollowTheScreenAndEveryFourthGameOverShowsAnAd()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "passedTutorial=1\nAdActivation=1\n");
        // Four runs of 600 frames joined by Replay, with AdActivation=1 already saved.
        string shown = Session.Child(prefs, "click Play", "frames 600", "frames 15", "click Replay", "frames 600", "frames 15",
            "click Replay", "frames 600", "frames 15", "click Replay", "frames 600");
        string[] lines = shown.Split('\n');
        // The menu banner must show before the play banner.
        int home = System.Array.IndexOf(lines, "[ads] banner YOUR_BANNER_MENU_AD_UNIT_ID shows");
        Assert.True(home >= 0 && home < System.Array.IndexOf(lines, "[ads] banner YOUR_BANNER_PLAY_AD_UNIT_ID shows"));
        // The single interstitial comes after exactly four gameOver lines.
        int shows = System.Array.IndexOf(lines, "[ads] interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shows");
        Assert.Equal(4, lines.Take(shows).Count(line => line.Contains("gameOver")));
        Assert.Single(lines, line => line.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shows"));
    }

    [Fact]
    public void Job17_ShareSendsAScreenPictureAndTheScore()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click Play");
        s.FramesUntil(GameState.Over, 600);
        s.Frames(15);
        // Share after a score-0 run sends the score text with a 1080x1920 screen picture.
        string shared = s.Run("click Share");
        Assert.Contains("I've got 0 score!", shared);
        Assert.Contains("(picture 1080x1920)", shared);
    }

    [Fact]
    public void Job18_RateMoreGamesAndLikePageOpenTheirAddresses()
    {
        Session s = new Session();
        // Rate and More Games open store addresses; Like Page opens the app page link and, 200
        // frames later, the web page as well.
        Assert.Contains("[url] market://details?id=", s.Run("click Rate"));
        Assert.Contains("[url] market://search?q=pub:", s.Run("click MoreGame"));
        Assert.Contains("[url] fb://page/", s.Run("click LikePage"));
        Assert.Contains("[url] https://m.facebook.com/", s.Run("frames 200"));
    }

    [Fact]
    public void Job19_AnalyticsEventsCarryTheLaunchCounterAndTheirFields()
    {
        Session s = new Session();
        // From home: a Tutorial click logged with the high score, a failed tutorial, a skip, a run
        // lost by a hit, and a replay.
        s.Run("click Tutorial");
        Assert.True(s.PassTheMoveSteps());
        s.FramesUntil(GameState.Over, 600);
        s.Run("click ExitTutorial", "click Play");
        s.FramesUntil(GameState.Over, 600);
        s.Run("frames 15", "click Replay");
        string n = @"launchCounter=\d+ ";
        Assert.Matches(@"\[analytics\] clickTutorial " + n + @"highScore=0\n", s.Output);
        Assert.Matches(@"\[analytics\] failTutorial " + n + @"trialCounter=\d+ reason=Miss\n", s.Output);
        Assert.Matches(@"\[analytics\] clickSkipTutorial " + n + @"trialCounter=\d+\n", s.Output);
        Assert.Matches(@"\[analytics\] gameOver " + n + @"gameCounter=(\d+) score=0 reason=Hit\n", s.Output);
        // The game counter in gameOver must match the one clickReplay carries.
        string over = Regex.Match(s.Output, @"gameOver .*gameCounter=(\d+)").Groups[1].Value;
        Assert.Matches(@"\[analytics\] clickReplay " + n + "gameCounter=" + over + @" score=0\n", s.Output);
    }

    [Fact]
    public void Job20_TheLogoEyesBlink()
    {
        Session s = new Session();
        GameObject eyes = Engine.Objects.Single(go => go.name == "Eyes");
        string pattern = "";
        // 600 frames record the eyes as 1 when shown and 0 when hidden.
        for (int i = 0; i < 600; i++) {
            s.Frames(1);
            pattern += eyes.activeSelf ? "1" : "0";
        }
        // The first runs of equal bits, in frames: 60, then 6, 3, 6 for a blink and 240 between
        // blinks; each run may last up to 2 frames longer.
        int[] runs = Regex.Matches(pattern, "0+|1+").Select(run => run.Length).Take(10).ToArray();
        int[] seconds = { 60, 6, 3, 6, 240, 6, 3, 6, 240 };
        Assert.All(runs.Zip(seconds, (run, expected) => run - expected), off => Assert.InRange(off, 0, 2));
    }

    [Fact]
    public void Job21_BothCamerasFitTheDesignWidth()
    {
        new Session();
        foreach (string name in new[] { "Main Camera", "Static Camera" }) {
            // 1920/1080 × 7.68/2 ≈ 6.827, the half-height at which 7.68 units fill the width of a
            // 1080 by 1920 screen; both cameras must match it to three places.
            Assert.Equal(1920f / 1080f * 7.68f / 2f, Session.Find(name).GetComponent<Camera>().orthographicSize, 3);
        }
    }

    [Fact]
    public void Job22_GetMedalCopiesTheHighestPlayableDogsMedal()
    {
        // Dogs 1 and 2 are playable and dog 3 is on sale; the medal copy is named 3(Clone) and is
        // active.
        new Session("hunter1availability=2", "hunter2availability=2", "hunter3availability=1");
        GameObject medal = HunterRepresenter.Current.GetMedal();
        Assert.Equal("3(Clone)", medal.name);
        Assert.True(medal.activeInHierarchy);
    }
}
