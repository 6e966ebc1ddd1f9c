/*
 * Checks what MessageRender draws in the playing, score-table and name-entry states by counting
 * white or yellow pixels inside rectangles of the landscape text canvas, read back after a frame.
 * Each test reaches its state either through Game's taps or by setting MessageRender's fields
 * directly. The engine singletons and the window carry over between tests, so tests that change
 * the shared score lists or the render state put them back in finally blocks.
 */
using System.Collections.Generic;
using System.Drawing;
using Cocos2d;
using Xunit;

namespace FlightCommander.Tests
{
    /// <summary>
    /// MessageRender's text in each state, read back from the frame.
    /// </summary>
    public class MessageTests
    {
        // Where the text stands on the landscape canvas.
        static readonly RectangleF Score = new RectangleF(15, 5, 120, 30);
        static readonly RectangleF Lives = new RectangleF(410, 5, 50, 30);
        /// <summary>
        /// The two tables' titles stand side by side on the canvas, the normal one from x 55 and
        /// the air-jam one from x 425, both at y 95.
        /// </summary>
        static readonly RectangleF NormalTitle = new RectangleF(55, 95, 150, 30);
        static readonly RectangleF AirJamTitle = new RectangleF(425, 95, 150, 30);

        static RectangleF Row(bool airJam, int index)
        {
            // Rows stack 40 apart from y 145 under their table's title; for example, Row(true, 1)
            // is x 425, y 185, 330 by 30.
            return new RectangleF(airJam ? 425 : 55, 145 + index * 40, 330, 30);
        }

        [Fact]
        public void PlayingShowsTheScoreAndTheLivesLeft()
        {
            Game.NewGame(lives: 3);
            Game.Frames(2);
            // The first count is only a baseline; the check after the score changes compares
            // against it.
            int score = Game.WhiteText(Score);
            Assert.True(score > 30, "score " + score);
            Assert.True(Game.WhiteText(Lives) > 10);

            // The score drawn for 188 is expected to light more white pixels than the one counted
            // before.
            GameEngine.Instance.GameLevelData.gameScore = 188;
            Game.Frames(2);
            Assert.True(Game.WhiteText(Score) > score);

            // With eNone nothing of the playing text is drawn, so both areas read zero.
            MessageRender.Instance.RenderState = eRenderState.eNone;
            Game.Frames(1);
            Assert.Equal(0, Game.WhiteText(Score));
            Assert.Equal(0, Game.WhiteText(Lives));
        }

        [Fact]
        public void ScoreTablesShowFiveRowsOfEachTable()
        {
            // Copies are taken before the engine's lists are cleared, so the finally block can
            // restore them for later tests.
            List<ScoreAndName> normal = new List<ScoreAndName>(GameEngine.Instance.NormalScoreList);
            List<ScoreAndName> airJam = new List<ScoreAndName>(GameEngine.Instance.AirJamScoreList);
            try
            {
                GameEngine.Instance.NormalScoreList.Clear();
                GameEngine.Instance.AirJamScoreList.Clear();
                // There are six normal entries, scored 60 down to 55, one more than the five rows
                // checked below. There is only one air-jam entry, so that table's second row stays
                // empty.
                for (int i = 0; i < 6; i++)
                {
                    GameEngine.Instance.NormalScoreList.Add(new ScoreAndName("PILOT", "grassMap", 60 - i, false, false, 1));
                }
                GameEngine.Instance.AirJamScoreList.Add(new ScoreAndName("ACE", "dustMap", 9, true, false, 2));

                Game.Menu();
                // Before the tap no title is drawn, so the titles found afterwards come from the
                // high-score entry.
                Assert.Equal(0, Game.WhiteText(NormalTitle));
                Game.Tap(Game.MenuHighScore);

                Assert.True(Game.WhiteText(NormalTitle) > 20);
                Assert.True(Game.WhiteText(AirJamTitle) > 20);
                for (int i = 0; i < 5; i++)
                {
                    Assert.True(Game.WhiteText(Row(false, i)) > 50, "normal row " + i);
                }
                // The sixth normal entry is not drawn.
                Assert.Equal(0, Game.WhiteText(Row(false, 5)));
                Assert.True(Game.WhiteText(Row(true, 0)) > 50);
                Assert.Equal(0, Game.WhiteText(Row(true, 1)));

                // A tap closes the tables.
                Game.Tap(240, 400);
                Assert.Equal(eRenderState.eNone, MessageRender.Instance.RenderState);
                Assert.Equal(0, Game.WhiteText(Row(false, 0)));
            }
            finally
            {
                GameEngine.Instance.NormalScoreList.Clear();
                GameEngine.Instance.NormalScoreList.AddRange(normal);
                GameEngine.Instance.AirJamScoreList.Clear();
                GameEngine.Instance.AirJamScoreList.AddRange(airJam);
            }
        }

        [Fact]
        public void NameEntryShowsTheNameTyped()
        {
            // This is the canvas area where the typed name appears.
            RectangleF name = new RectangleF(325, 35, 130, 30);
            Game.NewGame();
            // TopScore is above every normal entry, so the game over leads into name entry.
            Game.GameOver(Game.TopScore(GameEngine.Instance.NormalScoreList));
            Assert.Equal(eRenderState.eInputName, MessageRender.Instance.RenderState);
            Assert.Equal(0, Game.WhiteText(name));

            // Each key adds a letter, so the white count grows with the second letter.
            Game.Tap(Game.Key('H'));
            int one = Game.WhiteText(name);
            Assert.True(one > 10);
            Game.Tap(Game.Key('I'));
            Assert.True(Game.WhiteText(name) > one);

            Game.Tap(Game.KeyOk);
            Assert.Equal(eRenderState.eTopScore, MessageRender.Instance.RenderState);
            // This closes the table before the test ends.
            Game.Tap(240, 400);
        }

        [Fact]
        public void CurrentEntryStandsOutInItsOwnTable()
        {
            MessageRender render = MessageRender.Instance;
            Game.Menu();
            try
            {
                // These lists are set on MessageRender itself, not on GameEngine. The air-jam list
                // is a copy, so both tables hold the same two entries.
                render.NormalScoreList = new List<ScoreAndName>
                {
                    new ScoreAndName("ONE", "grassMap", 30, false, false, 1),
                    new ScoreAndName("TWO", "grassMap", 20, false, false, 1)
                };
                render.AirJamScoreList = new List<ScoreAndName>(render.NormalScoreList);
                // Index 1 with CurAirJam false marks the second normal row as current. That row is
                // drawn yellow, while the same row of the air-jam table stays white.
                render.CurScoreIndex = 1;
                render.CurAirJam = false;
                render.RenderState = eRenderState.eTopScore;
                Game.Frames(1);

                Assert.True(Game.YellowText(Row(false, 1)) > 50);
                Assert.Equal(0, Game.WhiteText(Row(false, 1)));
                Assert.Equal(0, Game.YellowText(Row(false, 0)));
                Assert.Equal(0, Game.YellowText(Row(true, 1)));
                Assert.True(Game.WhiteText(Row(true, 1)) > 50);
            }
            finally
            {
                // Clearing the index and the state leaves no highlighted table for the next test.
                render.CurScoreIndex = -1;
                render.RenderState = eRenderState.eNone;
            }
        }
    }
}
