/*
 * Checks the rules under the jobs one part at a time: difficulty values, background map indexing,
 * row patterns, chicken placement in gaps, dog unlocking and medals, carousel input, ads,
 * achievements, sound, camera easing, tutorial blocking and focus. Most tests start a Session and
 * then drive it with host commands or call a Current instance directly. Results are compared with
 * numbers worked out from the speeds and distances the game uses. Rows and Active read the live
 * objects through Engine.Objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on, part by part.</summary>
public class RuleTests
{
    static int Score
    {
        get { return PlayerStatusController.Current.Score; }
    }

    /// <summary>
    /// Objects active in the whole hierarchy that pass the filter.
    /// </summary>
    static GameObject[] Active(Func<GameObject, bool> which)
    {
        return Engine.Objects.Where(go => go.activeInHierarchy && which(go)).ToArray();
    }

    static GameObject Chicken
    {
        // Single throws unless exactly one chicken is active.
        get { return Active(go => go.GetComponent<PreyController>() != null).Single(); }
    }

    /// <summary>Each row's lane pattern (tiles in lanes left to right), by its y.</summary>
    static Dictionary<float, string> Rows()
    {
        // Groups active tiles by y and marks each of the four lanes at x -2.88, -0.96, 0.96 and
        // 2.88, 1.92 apart: T when a tile sits within 0.01, _ otherwise. Tiles in the first and
        // third lanes read T_T_.
        return Active(go => go.tag == "Tile").GroupBy(go => go.transform.position.y).ToDictionary(row => row.Key,
            row => string.Concat(new[] { -2.88f, -0.96f, 0.96f, 2.88f }.Select(x => row.Any(t => Math.Abs(t.transform.position.x - x) < 0.01f) ? "T" : "_")));
    }

    [Fact]
    public void DifficultySetsSpeedsAndTheGoldDistance()
    {
        Session s = new Session("passedTutorial=1");
        DifficultyAdjuster difficulty = DifficultyAdjuster.Current;
        // Before Play the gold distance is 0. Play sets hunter x speed 12, prey y 5, prey x 8.448
        // × 5 / 6.08 ≈ 6.947 and gold distance 16.
        Assert.Equal(0f, difficulty.GoldDistance);
        s.Run("click Play");
        Assert.Equal(12f, difficulty.HunterSpeedX, 3);
        Assert.Equal(5f, difficulty.PreySpeedY, 3);
        Assert.Equal(8.448f * 5f / 6.08f, difficulty.PreySpeedX, 3);
        Assert.Equal(16f, difficulty.GoldDistance, 3);
        // One rise gives speed 10.2 and difference 5.05, so prey y is 10.2 - 5.05 = 5.15. The next
        // distance is 4 × 8 × 5.05 / 10.2 ≈ 15.84, and the dog's animator runs at 10.2 × 0.7 =
        // 7.14.
        difficulty.IncreaseDifficulty();
        Assert.Equal(10.2f - 5.05f, difficulty.PreySpeedY, 3);
        Assert.Equal(4 * 8f * 5.05f / 10.2f, difficulty.NextPreyDistanceToHunter, 3);
        Assert.Equal(10.2f * 0.7f, HunterRepresenter.Current.Hunter.GetComponent<Animator>().speed, 3);
        // A zero difference gives gold distance 0 and equal speeds.
        difficulty.SetHunterPreySpeedDifference(0f);
        Assert.Equal(0f, difficulty.GoldDistance);
        Assert.Equal(difficulty.HunterSpeedY, difficulty.PreySpeedY);
    }

    [Fact]
    public void BackgroundRecyclesBelowTheCameraAndTellsMapsBridgesAndOutside()
    {
        Session s = new Session("passedTutorial=1");
        BackgroundController background = BackgroundController.Current;
        // Before play, -5 and 22 lie in map 0, while 26 and -13 lie outside, -2.
        Assert.Equal(0, background.GetMapIndex(-5f));
        Assert.Equal(0, background.GetMapIndex(22f));
        Assert.Equal(-2, background.GetMapIndex(26f));
        Assert.Equal(-2, background.GetMapIndex(-13f));
        s.Run("click Play");
        GameObject[] tiles = null;
        // On each chased frame exactly three background pieces are active, and the lowest is no
        // more than 3.2 below the camera's lower edge. Steering stops once the middle piece is the
        // bridge.
        Assert.True(s.Steer(Session.Chase, () => {
            tiles = Active(go => go.tag.StartsWith("B")).OrderBy(go => go.transform.position.y).ToArray();
            Assert.Equal(3, tiles.Length);
            Assert.True(tiles[0].transform.position.y >= Camera.main.transform.position.y - ResolutionSetter.DesignHeight / 2f - 3f - 0.2f);
            return tiles[1].tag == "Bridge_0_1";
        }, 6000));
        float bridge = tiles[1].transform.position.y;
        // The bridge comes no lower than 20 maps of 12.8, that is 256.
        Assert.True(bridge >= 20 * 12.8f);
        // Around the bridge, 6 and 14.8 below it read -1 and 19.2 below is map 0. Of the points
        // above it, 2.8 reads -1, 6.4 is map 1 and 13 is outside.
        Assert.Equal(-1, background.GetMapIndex(bridge - 6f));
        Assert.Equal(-1, background.GetMapIndex(bridge - 12.8f - 2f));
        Assert.Equal(0, background.GetMapIndex(bridge - 12.8f - 6.4f));
        Assert.Equal(-1, background.GetMapIndex(bridge + 12.8f - 10f));
        Assert.Equal(1, background.GetMapIndex(bridge + 12.8f - 6.4f));
        Assert.Equal(-2, background.GetMapIndex(bridge + 13f));
    }

    [Fact]
    public void RowsFollowThePatternRules()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click Play");
        Dictionary<float, string> seen = new Dictionary<float, string>();
        // Records each row's pattern by height while chasing, until more than 60 rows are seen.
        s.Steer(Session.Chase, () => {
            foreach (KeyValuePair<float, string> row in Rows()) {
                seen[row.Key] = row.Value;
            }
            return seen.Count > 60;
        }, 9000);
        float[] ys = seen.Keys.OrderBy(y => y).ToArray();
        Assert.True(ys.Length > 60);
        // At least one gap is wider than the usual 8, past 8.5.
        Assert.Contains(ys.Zip(ys.Skip(1), (lower, upper) => upper - lower), gap => gap > 8.5f);
        for (int i = 1; i < ys.Length; i++) {
            string row = seen[ys[i]], previous = seen[ys[i - 1]];
            // Only three patterns occur, and a row after a wide gap is _T_T. After a _TT_ reached
            // by a normal gap, the row takes the other alternating pattern from the one two rows
            // back, so T_T_ there gives _T_T. Otherwise a row never repeats the one before it.
            Assert.True(row == "T_T_" || row == "_T_T" || row == "_TT_", row);
            if (ys[i] - ys[i - 1] > 8.5f) {
                Assert.Equal("_T_T", row);
            } else if (previous == "_TT_" && i >= 2 && ys[i - 1] - ys[i - 2] < 8.5f) {
                Assert.Equal(seen[ys[i - 2]] == "T_T_" ? "_T_T" : "T_T_", row);
            } else if (previous != "_TT_") {
                Assert.NotEqual(previous, row);
            }
        }
    }

    [Fact]
    public void TilesPlaceChickensInGapsAndTellWhenTheDogIsLevelWithARow()
    {
        Session s = new Session("passedTutorial=1");
        TilesManager tiles = TilesManager.Current;
        // With no rows yet, placement returns the point unchanged and nothing counts as level.
        Vector2 nowhere = new Vector2(0.5f, 3f);
        Assert.Equal(nowhere, tiles.FineTuningPositionXForPrey(nowhere));
        Assert.False(tiles.CheckLinedUpWithTileSet(new Vector2(0f, 0f)));
        s.Run("click Play");
        s.Frames(40);
        float[] ys = Rows().Keys.OrderBy(y => y).ToArray();
        // x of a row's first gap is -3.84 + (index + 0.5) × 1.92; _T_T has index 0, so x is -2.88.
        Func<float, float> firstGap = y => -3.84f + (Rows()[y].IndexOf('_') + 0.5f) * 1.92f;
        // Points up to about 4 above a row, half of 8, snap to that row's gap and higher ones to
        // the next row's. Points far below all rows snap to the lowest row, and y is kept as
        // given.
        Assert.Equal(firstGap(ys[0]), tiles.FineTuningPositionXForPrey(new Vector2(0f, ys[0] + 3.9f)).x, 3);
        Assert.Equal(firstGap(ys[1]), tiles.FineTuningPositionXForPrey(new Vector2(0f, ys[0] + 4.1f)).x, 3);
        Assert.Equal(firstGap(ys[0]), tiles.FineTuningPositionXForPrey(new Vector2(0f, ys[0] - 20f)).x, 3);
        Assert.Equal(ys[1] + 1f, tiles.FineTuningPositionXForPrey(new Vector2(0.5f, ys[1] + 1f)).y);
        // Level means within 0.1 of a row: 0.09 off is true, 0.11 off false.
        Assert.True(tiles.CheckLinedUpWithTileSet(new Vector2(0f, ys[1] - 0.09f)));
        Assert.True(tiles.CheckLinedUpWithTileSet(new Vector2(0f, ys[0] + 0.09f)));
        Assert.False(tiles.CheckLinedUpWithTileSet(new Vector2(0f, ys[0] + 0.11f)));
        Assert.False(tiles.CheckLinedUpWithTileSet(new Vector2(0f, ys[1] + 0.11f)));

        PreyController chicken = Chicken.GetComponent<PreyController>();
        // A chicken set 3.5 below the lowest row and given a node gets NodeMaxY of row + 1.36.
        chicken.transform.position = new Vector3(0f, ys[0] - 3.5f, 0f);
        chicken.ResetPrey();
        tiles.AddNodeToPrey(chicken);
        Assert.Equal(ys[0] + 1.36f, chicken.NodeMaxY, 3);
        float dogX = Session.Dog.x;
        // These are the gaps of the lowest row; 45 frames later the chicken has passed that row in
        // the gap farther from the dog.
        float[] gaps = new[] { -2.88f, -0.96f, 0.96f, 2.88f }.Where((x, lane) => Rows()[ys[0]][lane] == '_').ToArray();
        float farther = Math.Abs(gaps[0] - dogX) > Math.Abs(gaps[1] - dogX) ? gaps[0] : gaps[1];
        s.Frames(45);
        Assert.True(chicken.transform.position.y > ys[0]);
        Assert.Equal(farther, chicken.transform.position.x, 3);
    }

    [Fact]
    public void DogsUnlockByScoreInCostOrder()
    {
        Session s = new Session("hunter1availability=1");
        HunterRepresenter hunters = HunterRepresenter.Current;
        // With hunter1 on sale, 19 points unlock no dog and 95 unlock three; the medal index is 0.
        Assert.Equal(0, hunters.NumberOfHuntersWillBeUnlocked(19));
        Assert.Equal(3, hunters.NumberOfHuntersWillBeUnlocked(95));
        Assert.Equal(0, hunters.GetMedalIndex());
        // Score 60 makes dogs 0 to 2 playable, 3 on sale and 4 locked, moves the medal index to 2,
        // and leaves one more dog for 95.
        hunters.UnlockHuntersByScore(60);
        Assert.Equal(new[] { HunterAvailability.Playable, HunterAvailability.Playable, HunterAvailability.Playable, HunterAvailability.OnSale, HunterAvailability.Locked },
            Enumerable.Range(0, 5).Select(hunters.GetHunterAvailability));
        Assert.Equal(2, hunters.GetMedalIndex());
        Assert.Equal(1, hunters.NumberOfHuntersWillBeUnlocked(95));
        // Unlocking 9 directly makes it playable and the medal index 9. Unlocking 5 puts 6 on
        // sale, saved as hunter6availability=1, and leaves 8 locked.
        hunters.UnlockHunter(9);
        Assert.True(hunters.IsHunterPlayable(9));
        Assert.Equal(9, hunters.GetMedalIndex());
        hunters.UnlockHunter(5);
        Assert.Equal(HunterAvailability.OnSale, hunters.GetHunterAvailability(6));
        Assert.Equal(HunterAvailability.Locked, hunters.GetHunterAvailability(8));
        Assert.Contains("hunter6availability=1", s.PrefsText);
    }

    [Fact]
    public void TheCarouselReadsOnlyDragsOnTheDogsRowAndWaitsForAPurchase()
    {
        Session s = new Session();
        // A drag at y 1400, off the dog row, is ignored; a mouse drag at y 468 switches to dog 2.
        s.Run("touch 540 1400", "frames 1", "touch 140 1400", "frames 1", "touch up", "frames 10");
        Assert.Matches(@"dog 1 at 0\.00", s.State());
        s.Run("mouse 540 468", "frames 1", "mouse 140 468", "frames 1", "mouse up", "frames 10");
        Assert.Matches(@"dog 2 at 0\.00", s.State());
        // While Buy's tip dialog is open, SwitchRight and Tutorial are ignored and the state stays
        // Wait.
        s.Run("click Buy", "click SwitchRight", "click Tutorial", "frames 2");
        Assert.Matches(@"dog 2 at 0\.00", s.State());
        Assert.Equal(GameState.Wait, Session.Now);
        // Two oks close the tip and the failed purchase; switching then reaches the locked dog.
        s.Run("ok", "frames 1", "ok", "click SwitchRight", "frames 2");
        Assert.Equal("UNLOCK PREVIOUS DOG FIRST", Session.Text("LockedText"));
    }

    [Fact]
    public void AdsSwitchOnOnlyAtAGameOverOfFivePoints()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click Play");
        // A run that ends at 4 leaves ads off. One that ends at 5 saves AdActivation=1 and loads
        // the menu banner and the interstitial.
        Assert.True(s.Steer(Session.Chase, () => Score == 4, 3000));
        Assert.True(s.FramesUntil(GameState.Over, 900));
        Assert.DoesNotContain("[ads]", s.Output);
        s.Run("frames 15", "click Replay");
        Assert.True(s.Steer(Session.Chase, () => Score == 5, 3000));
        Assert.True(s.FramesUntil(GameState.Over, 900));
        Assert.Contains("AdActivation=1", s.PrefsText);
        Assert.Contains("[ads] banner YOUR_BANNER_MENU_AD_UNIT_ID loaded", s.Output);
        Assert.Contains("[ads] interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", s.Output);
    }

    [Fact]
    public void TutorialGameOversShowNoInterstitial()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "AdActivation=1\n");
        List<string> lines = new List<string> { "click Play" };
        // Four tutorial tries: left for 30 frames, right for 60, then 600 idle frames for the
        // chicken to escape and a tap to restart.
        for (int i = 0; i < 4; i++) {
            lines.AddRange(new[] { "touch 100 900", "frames 30", "touch 980 900", "frames 60", "touch up", "frames 600", "touch 540 900", "frames 1", "touch up" });
        }
        string shown = Session.Child(prefs, lines.ToArray());
        // Four failTutorial lines and no interstitial: tutorial game overs do not bring it on.
        Assert.Equal(4, shown.Split('\n').Count(line => line.Contains("failTutorial")));
        Assert.DoesNotContain("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shows", shown);
    }

    [Fact]
    public void AchievementTargetsAreTheLastDogOnSaleAndFireOnce()
    {
        Session s = new Session("passedTutorial=1", "hunter1availability=2", "hunter2availability=1", "hunter3availability=1");
        s.Run("click LeaderBoard", "click Play");
        // Since returns what the given action printed. With dog 1 playable and dogs 2 and 3 on
        // sale, score 50 prints no achievement.
        Func<int, string> set = score => s.Since(() => PlayerStatusController.Current.Score = score);
        Assert.DoesNotContain("achievement", set(50));
        // 90 unlocks the 1st silver and 140 the 2nd; setting 140 again prints nothing.
        Assert.Contains("achievement unlocked: achievement_1st_silver_medal", set(90));
        Assert.Contains("achievement unlocked: achievement_2nd_silver_medal", set(140));
        Assert.DoesNotContain("achievement", set(140));
    }

    [Fact]
    public void SoundSettingsSaveAndSilenceEffects()
    {
        Session s = new Session();
        SoundManager sound = SoundManager.Current;
        // Setting the value it already has saves nothing; toggling twice saves useEffect=1 and
        // prints nothing.
        sound.UseEffect = true;
        Assert.DoesNotContain("useEffect", s.PrefsText);
        string same = s.Run("toggle Effect", "toggle Effect");
        Assert.Contains("useEffect=1", s.PrefsText);
        // Assigning UseBackground prints nothing but saves it.
        Assert.Empty(s.Since(() => sound.UseBackground = true));
        Assert.Contains("useBackground=1", s.PrefsText);
        s.Run("toggle Effect");
        Assert.Contains("useEffect=0", s.PrefsText);
        // With effects off, all five effect sounds stay silent and Play prints no audio line.
        Assert.Empty(s.Since(() => {
            sound.PlayBark();
            sound.PlayHitTile();
            sound.PlayCatchPrey();
            sound.PlayPassTutorialPartially();
            sound.PlayMiss();
        }));
        Assert.DoesNotContain("[audio]", s.Run("click Play"));
        Assert.Empty(same.Trim());
    }

    [Fact]
    public void TheCameraJumpsBackAtReplayThenEasesToItsDistance()
    {
        Session s = new Session("passedTutorial=1");
        s.Run("click Play");
        Assert.True(s.FramesUntil(GameState.Over, 600));
        // One frame after Replay the camera is back at half the design height plus 2 above the
        // dog, within 0.3.
        s.Run("frames 15", "click Replay", "frames 1");
        Assert.InRange(Camera.main.transform.position.y - Session.Dog.y, ResolutionSetter.DesignHeight / 2f + 2f - 0.3f, ResolutionSetter.DesignHeight / 2f + 2f);
        s.Frames(30);
        // After 30 more frames, 31 in all, the gap is expected at DesignHeight/2 + 2 less 31 ×
        // 5/60 and one 10/60, to two places.
        Assert.Equal(ResolutionSetter.DesignHeight / 2f + 2f - 31 * 5f / 60f - 10f / 60f, Camera.main.transform.position.y - Session.Dog.y, 2);
        s.Frames(40);
        // After 40 more frames the gap rests at 3.5, within one frame of dog travel at 10.2.
        Assert.InRange(Camera.main.transform.position.y - Session.Dog.y, 3.5f - 10.2f / 60f, 3.5f);
    }

    [Fact]
    public void TheTutorialBlocksTheOtherSideAndTellsAHit()
    {
        Session s = new Session();
        s.Run("click Play");
        s.Steer(() => -3f, () => Session.Text("Tip") == "HOLD RIGHT", 60);
        float x = Session.Dog.x;
        // At HOLD RIGHT a left touch leaves x unchanged.
        s.Run("touch 100 900", "frames 20", "touch up");
        Assert.Equal(x, Session.Dog.x);
        s.Steer(() => 3f, () => Session.Text("Tip") == "CATCH THE CHICKEN", 60);
        s.Steer(Session.Chase, () => Session.Text("Tip") == "DODGE THE OBSTACLES", 900);
        // Holding x 0 through the dodge step ends on a tile hit, shown with the hit tip, no
        // OverScore, and the tutorial speed 8 kept.
        Assert.True(s.Steer(() => 0f, () => Session.Now == GameState.Over, 600));
        s.Frames(15);
        Assert.Equal("DON'T HIT THE OBSTACLES\nTAP TO RESTART", Session.Text("Tip"));
        Assert.Null(Session.Find("OverScore"));
        Assert.Equal(8f, DifficultyAdjuster.Current.HunterSpeedY);
    }

    [Fact]
    public void FocusLossPausesOnlyARun()
    {
        Session s = new Session("passedTutorial=1");
        // Focus loss in Wait or in Over changes nothing and opens no PausePanel.
        s.Run("focus off");
        Assert.Equal(GameState.Wait, Session.Now);
        s.Run("click Play");
        Assert.True(s.FramesUntil(GameState.Over, 600));
        s.Run("focus off");
        Assert.Equal(GameState.Over, Session.Now);
        Assert.Null(Session.Find("PausePanel"));
    }
}
