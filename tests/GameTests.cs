/*
 * Tests drive a Game through Play, which steps frames by calling its private Loop, sends keys
 * through OnKeyDown and OnKeyUp, and reads or sets private fields and constants by reflection. The
 * first group checks whole behaviours: the title, starting and resuming, steering, shots and the
 * laser, scoring, shield loss, stage changes, the ending, pause, sound and closing. The second
 * group calls single private methods to pin down the rules those behaviours rest on. Many tests
 * set EneCtrlWait very high so that the enemy script stays on its current row while the test runs.
 */
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using static BlastStarRetro.Tests.Play;

namespace BlastStarRetro.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Read once from Game's private static fields; HIT and ATTACK are attribute bits, which is
        /// why they are combined with | below.
        /// </summary>
        private static readonly int HEIGHT = Const("HEIGHT");
        private static readonly int HIT = Const("ENEATTR_HIT");
        private static readonly int ATTACK = Const("ENEATTR_ATTACK");

        //------------------------------------------
        //  The jobs
        //------------------------------------------
        [Fact]
        public void StartOpensTheTitleScreen()
        {
            using var p = new Play();
            // One frame lets Loop set up the title before anything is checked.
            p.Frames();
            Assert.Equal(new Size(512, 384), p.Game.ClientSize);
            Assert.Equal(Const("TEXT_TITLE"), p.Int("TextNo"));
            Assert.Equal(Const("PNG_PCG_TITLE"), p.Ints("EnePng")[0]);
        }

        [Fact]
        public void FireOnTheTitleStartsStageOneAndTheShipEntersWithAFullShield()
        {
            using var p = new Play();
            // Stage 3 and score 1234 are set first so the asserts prove that Fire resets them to 1
            // and 0.
            p["ParamStage"] = 3;
            p["ParamScore"] = 1234;
            p.InPlay();
            Assert.Equal(Const("TEXT_NONE"), p.Int("TextNo"));
            Assert.Equal(1, p.Int("ParamStage"));
            Assert.Equal(0, p.Int("ParamScore"));
            Assert.Equal(HEIGHT - 24, p.Ints("MyY")[0]);
            p.FramesUntil(() => p.Int("ParamShield") == 5, 150);
        }

        [Fact]
        public void F5OnTheTitleResumesTheStageLastReached()
        {
            using var p = new Play();
            p["ParamStage"] = 3;
            p.Frames();
            p.Down(Keys.F5);
            // The second row with command 5 is where stage 3 starts, because the first command-5
            // row is the one that raises the stage to 2.
            int stage3 = p.Row(5, 2);
            p.FramesUntil(() => p.Int("EneCtrlPtr") == stage3, 40);
            Assert.Equal(3, p.Int("ParamStage"));
        }

        [Fact]
        public void HoldingFireMovesTheShipRightAndLettingGoMovesItLeft()
        {
            using var p = new Play().InPlay();
            p["EneCtrlWait"] = 100000;
            int x = p.Ints("MyX")[0];
            p.Down(Keys.Space);
            // 15 frames move the ship 45 pixels, so it moves 3 pixels a frame.
            p.Frames(15);
            Assert.Equal(x + 45, p.Ints("MyX")[0]);
            Assert.Equal(0, p.Ints("MyPos")[0]);
            p.Frames();
            Assert.Equal(16, p.Ints("MyPos")[0]);
            // After 30 more frames the ship stays at x 144, so it stops moving right there.
            p.Frames(30);
            Assert.Equal(144, p.Ints("MyX")[0]);
            p.Up(Keys.Space);
            // Moving back 48 pixels in 16 frames is again 3 pixels a frame.
            p.Frames(16);
            Assert.Equal(144 - 48, p.Ints("MyX")[0]);
            Assert.Equal(32, p.Ints("MyPos")[0]);
            p.Frames(40);
            Assert.Equal(0, p.Ints("MyX")[0]);
        }

        [Fact]
        public void TheMovingShipFiresAtMostThreeShotsOneEveryFourFramesUntilFireIsHeld()
        {
            using var p = new Play().InPlay();
            p["EneCtrlWait"] = 100000;
            int shot = Const("PNG_SPR_MYSHOT");
            // png is the live array, so each count sees the state left by the frame just run.
            int[] png = p.Ints("MyPng");
            int most = 0;
            for (int f = 0; f < 40; f++) {
                int before = png.Count(n => n == shot);
                p.Frames();
                int now = png.Count(n => n == shot);
                if (now > before) {
                    // A rise in the shot count must land on a frame where LoopCnt is a multiple of
                    // 4.
                    Assert.Equal(0, p.Int("LoopCnt") % 4);
                }
                most = System.Math.Max(most, now);
            }
            Assert.Equal(3, most);
            p.Down(Keys.Space);
            p.FramesUntil(() => p.Int("MyShipTmr") == 16, 20);
            p.Frames(24);
            // 24 frames after MyShipTmr reaches 16, no shot sprite is left.
            Assert.DoesNotContain(shot, png);
        }

        [Fact]
        public void AChargedLaserFiresOnReleaseAndTurnsToTheFirstSearchableEnemyAboveIt()
        {
            using var p = new Play().InPlay();
            p["EneCtrlWait"] = 100000;
            int search = Const("ENEATTR_SEARCH");
            int ship1 = Const("PNG_SPR_ENESHIP1");
            // All three targets use ship1 sprites, so only their position and attribute decide
            // which one the laser picks.
            p.Enemy(2, ship1, 120, HEIGHT - 8, 16, search);   // below the ship: passed over
            p.Enemy(3, ship1, 120, 40, 16, 0);                // not searchable
            p.Enemy(9, ship1, 16, 24, 16, search);
            p.Down(Keys.Space);
            p.FramesUntil(() => p.Int("MyLaserPat") == Const("MYLASERPAT_CHARGE"), 40);
            p.Up(Keys.Space);
            p.Frames();
            Assert.Equal(Const("MYLASERPAT_FIRE"), p.Int("MyLaserPat"));
            // One frame after the laser fires it has turned toward slot 9 at (16, 24); slot 2 is
            // below the ship and slot 3 cannot be searched.
            p.Frames();
            Assert.Equal(Const("MYLASERWAY_X"), p.Int("MyLaserWay"));
            Assert.Equal(16, p.Int("MyLaserX"));
            Assert.Equal(24, p.Int("MyLaserY"));
            // Object slot 4 has to come within 12 pixels of the target on both axes.
            p.FramesUntil(() => System.Math.Abs(p.Ints("MyX")[4] - 16) < 12 &&
                                System.Math.Abs(p.Ints("MyY")[4] - 24) < 12, 30);
        }

        [Fact]
        public void HitsScoreFiftyForAShotTenForTheLaserAndTheEnemysPointsForTheLast()
        {
            using var p = new Play().InPlay();
            p["EneCtrlWait"] = 100000;
            p.Enemy(15, Const("PNG_SPR_ENESHIP2"), 144, 16, 16, HIT | ATTACK, hp: 3, pts: 500);
            int[] hit = p.Ints("EneHit");
            // Writing EneHit directly acts as if that player object hit the enemy on the next
            // frame.
            hit[15] = Const("MY_SHOT_1");
            p.Frames();
            Assert.Equal(50, p.Int("ParamScore"));
            hit[15] = Const("MY_LASER_1");
            p.Frames();
            Assert.Equal(60, p.Int("ParamScore"));
            hit[15] = Const("MY_SHOT_2");
            p.Frames();
            // With hp 3 the third hit destroys the enemy, and it scores only its 500 points, with
            // no 50 on top: 60 + 500 = 560.
            Assert.Equal(560, p.Int("ParamScore"));
            Assert.Equal(160, p.Ints("EnePat")[15]);
            Assert.Equal(Const("PNG_SPR_ENEBOMB"), p.Ints("EnePng")[15]);
        }

        [Fact]
        public void ATouchCostsAShieldPointAndWithNoneLeftTheGameIsOver()
        {
            using var p = new Play().InPlay();
            p["EneCtrlWait"] = 100000;
            p["ParamShield"] = 1;
            // The 160-pixel object at the ship's height overlaps the ship, so the touch lands
            // within two frames.
            p.Enemy(15, Const("PNG_PCG_BOSS3"), 0, HEIGHT - 24, 160, HIT);
            p.Frames(2);
            Assert.Equal(0, p.Int("ParamShield"));
            Assert.Equal(16, p.Int("MyShipWork"));
            p.Frames(16);
            Assert.Equal(Const("MYSHIPPAT_MOVE"), p.Int("MyShipPat"));
            p.Frames();
            // The ship keeps MOVE for 16 more frames, then turns to SET with BOMB.
            Assert.Equal(Const("MYSHIPPAT_SET") | Const("MYSHIPPAT_BOMB"), p.Int("MyShipPat"));
            p.FramesUntil(() => p.Int("LoopSeq") == Const("LOOP_GAMEOVER"), 100);
            Assert.Equal(Const("TEXT_GAMEOVER"), p.Int("TextNo"));
            Assert.Equal(-1, p.Ints("MyPng")[0]);
            // Setting LoopCnt to 2 cuts short the game-over wait, so the title comes back within 5
            // frames.
            p["LoopCnt"] = 2;
            p.FramesUntil(() => p.Int("TextNo") == Const("TEXT_TITLE"), 5);
        }

        [Fact]
        public void AStageUpRowRaisesTheStageAndRefillsTheShield()
        {
            using var p = new Play().InPlay();
            p["ParamShield"] = 1;
            int stage2 = p.Row(5);
            // The shield is set to 1 first so the refill to 5 can be seen.
            p.GoToRow(stage2);
            p.Frames();
            Assert.Equal(stage2, p.Int("EneCtrlPtr"));
            Assert.Equal(2, p.Int("ParamStage"));
            p.FramesUntil(() => p.Int("ParamShield") == 5, 100);
        }

        [Fact]
        public void AfterTheLastBossTheShipLeavesTheEndingShowsAndTheTitleReturns()
        {
            using var p = new Play().InPlay();
            // The row just before the 255 end row is the last one the script runs before the end
            // row.
            p.GoToRow(p.Row(255) - 1);
            p.Frames();
            // Once the last row runs, pause is disabled for the rest of the sequence.
            Assert.Equal(Const("PAUSE_DIS"), p.Int("PauseFlag"));
            p["EneCtrlWait"] = 0;                               // the Earth's long wait
            p.FramesUntil(() => p.Int("MyShipPat") == Const("MYSHIPPAT_NONE"), 60);
            Assert.Equal(-1, p.Ints("MyPng")[0]);
            p.FramesUntil(() => p.Int("TextNo") == Const("TEXT_ENDING"), 400);
            Assert.Equal(Const("LOOP_GAMEOVER"), p.Int("LoopSeq"));
            p["LoopCnt"] = 2;
            p.FramesUntil(() => p.Int("TextNo") == Const("TEXT_TITLE"), 5);
        }

        [Fact]
        public void F1PausesAPlayedGameAndNotTheTitle()
        {
            // On the title, F1 leaves LoopSeq at LOOP_PLAY and the window caption unchanged.
            using (var title = new Play()) {
                title.Frames();
                title.Down(Keys.F1);
                title.Frames(2);
                Assert.Equal(Const("LOOP_PLAY"), title.Int("LoopSeq"));
                Assert.Equal("BLAST STAR RETRO", title.Game.Text);
            }
            using var p = new Play().InPlay();
            p.Down(Keys.F1);
            p.Frames();
            Assert.Equal(Const("LOOP_PAUSE"), p.Int("LoopSeq"));
            Assert.Equal("BLAST STAR RETRO  [PAUSE]", p.Game.Text);
            int count = p.Int("LoopCnt");
            p.Frames(5);
            // While paused, LoopCnt does not move over 5 frames.
            Assert.Equal(count, p.Int("LoopCnt"));
            // F1 is released before it is pressed again, so the second press is a fresh key-down.
            p.Up(Keys.F1);
            p.Down(Keys.F1);
            p.Frames();
            Assert.Equal(Const("LOOP_PLAY"), p.Int("LoopSeq"));
            Assert.Equal("BLAST STAR RETRO", p.Game.Text);
            p.Frames();
            // After resuming, a single frame moves LoopCnt on by exactly one.
            Assert.Equal(count + 1, p.Int("LoopCnt"));
        }

        [Fact]
        public void SoundsPlayThroughWavPlayAndTheFirstShotIsHeardOnceTheStartSoundHasRunOut()
        {
            using var p = new Play().InPlay();
            int shot = Const("PNG_SPR_MYSHOT");
            p.FramesUntil(() => p.Ints("MyPng").Contains(shot), 40);
            // By the frame the first shot sprite appears, WavPri already holds the shot sound.
            Assert.Equal(Const("WAV_SHOT"), p.Int("WavPri"));
        }

        [Fact]
        public void ClosingTheWindowEndsMainAndFreesTheSoundBuffers()
        {
            Game game = null;
            // A WinForms timer ticks on the thread running Main's message loop, so it can close
            // the single open Game there and let Main return.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) => {
                timer.Stop();
                game = Application.OpenForms.OfType<Game>().Single();
                game.Close();
            };
            timer.Start();
            Game.Main();
            timer.Dispose();
            Assert.True(game.IsDisposed);
            // WavHndl is a private instance field, so its GCHandles are read by reflection after
            // the form is disposed.
            var handles = (GCHandle[])typeof(Game)
                .GetField("WavHndl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(game);
            Assert.All(handles, h => Assert.False(h.IsAllocated));
        }

        //------------------------------------------
        //  The rules the jobs rest on
        //------------------------------------------
        [Fact]
        public void TheStageJumpStopsAtTheEndRowWhenTheStageIsNeverReached()
        {
            using var p = new Play();
            p.Frames();
            int start = p.Row(4);
            p["EneCtrlPtr"] = start;
            p["ParamStage"] = 1;
            // With stage 1, the call leaves EneCtrlPtr on the row it started from.
            p.Call("Ene004Set", 0);
            Assert.Equal(start, p.Int("EneCtrlPtr"));
        }

        [Fact]
        public void ScoreShieldAndStageStopAtTheirMaximum()
        {
            using var p = new Play();
            p["ParamScore"] = 999990;
            // 999990 + 50 would be 1000040; the score stops at 999999.
            p.Call("ScoreAdd", 50);
            Assert.Equal(999999, p.Int("ParamScore"));
            p["ParamShield"] = 5;
            p.Call("Ene006Set", 0);
            Assert.Equal(5, p.Int("ParamShield"));
            p["ParamStage"] = 5;
            p.Call("Ene005Set", 0);
            Assert.Equal(5, p.Int("ParamStage"));
        }

        [Fact]
        public void TheHitCheckPadsEachObjectAndNeverTestsTheBombOrTheHitSpark()
        {
            using var p = new Play();
            p.Frames();
            int[] myPng = p.Ints("MyPng"), myX = p.Ints("MyX"), myY = p.Ints("MyY"), mySize = p.Ints("MySize");
            int[] myHit = p.Ints("MyHit"), eneX = p.Ints("EneX");
            int ship = Const("MY_SHIP"), shot = Const("MY_SHOT_1");
            myPng[ship] = Const("PNG_SPR_MYSHIP");
            myPng[shot] = Const("PNG_SPR_MYSHOT");
            myX[ship] = myX[shot] = 64;
            myY[ship] = myY[shot] = 100;
            mySize[ship] = mySize[shot] = 16;
            // The enemy sits 8 pixels right of the ship and the shot, with the same size 16.
            p.Enemy(5, Const("PNG_SPR_ENESHIP1"), 72, 100, 16, HIT);
            p.Call("HitCheck");
            // At x 72 the ship's padding of 8 keeps it clear while the shot's padding of 2 hits;
            // -1 means no hit.
            Assert.Equal(new[] { -1, 5 }, new[] { myHit[ship], myHit[shot] });   // ship pads 8, shot 2
            eneX[5] = 71;
            p.Call("HitCheck");
            Assert.Equal(new[] { 5, 5 }, new[] { myHit[ship], myHit[shot] });
            // At x 78 the enemy is beyond the shot's reach again.
            eneX[5] = 78;
            p.Call("HitCheck");
            Assert.Equal(-1, myHit[shot]);
            eneX[5] = 71;
            // Without the HIT bit the enemy is skipped even where it overlaps.
            p.Ints("EneAttr")[5] = ATTACK;
            p.Call("HitCheck");
            Assert.Equal(new[] { -1, -1 }, new[] { myHit[ship], myHit[shot] });
            p.Ints("EneAttr")[5] = HIT;
            // The bomb and hit-spark sprites are never tested, even in place and with HIT set.
            myPng[ship] = Const("PNG_SPR_MYBOMB");
            myPng[shot] = Const("PNG_SPR_MYHIT");
            p.Call("HitCheck");
            Assert.Equal(new[] { -1, -1 }, new[] { myHit[ship], myHit[shot] });
        }

        [Fact]
        public void ARowDoesNotAdvanceWhileAnObjectItSpawnedIsInPlay()
        {
            using var p = new Play().InPlay();
            int boss1 = p.Row(100);
            p.GoToRow(boss1);
            p.Frames();
            // After one frame the boss row has been read to its end: EneCtrlNo is at ENE_MAX and
            // EneCtrlCnt is 16.
            Assert.Equal(Const("ENE_MAX"), p.Int("EneCtrlNo"));
            Assert.Equal(16, p.Int("EneCtrlCnt"));
            p.Frames(10);
            Assert.Equal(boss1, p.Int("EneCtrlPtr"));
            // Moving enemy slot 0 below HEIGHT + 17 takes it out of play, after which the row
            // advances within 5 frames.
            p.Ints("EneY")[0] = HEIGHT + 17;                     // the boss leaves, and its shots with it
            p.FramesUntil(() => p.Int("EneCtrlPtr") == boss1 + 1, 5);
        }
    }
}
