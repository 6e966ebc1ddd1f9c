using System;
using System.Collections.Generic;
using System.Drawing;

namespace Cocos2d
{
    /// <summary>
    /// Draws the game's text over every frame, by RenderState: the score and lives while playing,
    /// the two score tables, or the name being typed. Director.MainLoop calls RenderMessage inside
    /// the text projection: a canvas as wide as the window is tall, with y downward.
    /// </summary>
    class MessageRender
    {
        private static MessageRender instance = new MessageRender();

        private static readonly Vector4f TextColor = new Vector4f(1, 1, 1, 1);
        private static readonly Vector4f CurrentScoreColor = new Vector4f(1, 1, 0, 1);

        private OpenGLFont font;

        private MessageRender()
        {
            CurScoreIndex = -1;
            InputName = string.Empty;
            NormalScoreList = new List<ScoreAndName>();
            AirJamScoreList = new List<ScoreAndName>();
        }

        public static MessageRender Instance
        {
            get { return instance; }
        }

        public eRenderState RenderState { get; set; }

        public int BaseLife { get; set; }

        public int PlayerScore { get; set; }

        public string InputName { get; set; }

        /// <summary>
        /// Row of the table that CurAirJam names to draw in its own colour; -1 for none.
        /// </summary>
        public int CurScoreIndex { get; set; }

        public bool CurAirJam { get; set; }

        public List<ScoreAndName> NormalScoreList { get; set; }

        public List<ScoreAndName> AirJamScoreList { get; set; }

        public void RenderMessage()
        {
            switch (RenderState)
            {
                case eRenderState.eGamePlaying:
                    DrawText("Score " + PlayerScore, 20, 10, TextColor);
                    // Beside the hp icon, which GameMap puts at the top middle of the landscape view.
                    DrawText("x " + BaseLife, 416, 10, TextColor);
                    break;
                case eRenderState.eTopScore:
                    DrawScoreTable("Normal", NormalScoreList, false, 60);
                    DrawScoreTable("Air Jam", AirJamScoreList, true, 430);
                    break;
                case eRenderState.eInputName:
                    DrawText(InputName, 330, 40, TextColor);
                    break;
            }
        }

        /// <summary>
        /// Up to five rows of rank, name, map and score under a title.
        /// </summary>
        private void DrawScoreTable(string title, List<ScoreAndName> scores, bool airJam, float x)
        {
            DrawText(title, x, 100, TextColor);

            for (int i = 0; i < Math.Min(5, scores.Count); i++)
            {
                ScoreAndName score = scores[i];
                Vector4f color = (i == CurScoreIndex && airJam == CurAirJam) ? CurrentScoreColor : TextColor;
                float y = 150 + i * 40;

                DrawText((i + 1) + ".", x, y, color);
                DrawText(score.sName, x + 30, y, color);
                DrawText(score.sMap, x + 140, y, color);
                DrawText(score.nScore.ToString(), x + 260, y, color);
            }
        }

        /// <summary>
        /// One quad a character from the font's alpha texture, tinted with the colour. The font is
        /// built on first use, once the GL context exists.
        /// </summary>
        private unsafe void DrawText(string text, float x, float y, Vector4f color)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (font == null)
            {
                font = new OpenGLFont(new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold));
            }

            float[] vertices = new float[text.Length * 8];
            float[] texCoords = new float[text.Length * 8];
            int count = 0;

            foreach (char c in text)
            {
                if (c >= font.CharacterWidths.Length)
                {
                    continue;
                }

                float width = font.CharacterWidths[c];
                GlyphTexCoords glyph = font.TextureCoordinates[c];
                float[] quad = { x, y, x + width, y, x, y + font.myHeight, x + width, y + font.myHeight };
                float[] tex = { glyph.U1, glyph.V1, glyph.U2, glyph.V1, glyph.U1, glyph.V2, glyph.U2, glyph.V2 };
                Array.Copy(quad, 0, vertices, count * 8, 8);
                Array.Copy(tex, 0, texCoords, count * 8, 8);
                count++;
                x += width;
            }

            gl.Enable(gl.TEXTURE_2D);
            gl.Enable(gl.BLEND);
            gl.BlendFunc(gl.SRC_ALPHA, gl.ONE_MINUS_SRC_ALPHA);
            gl.BindTexture(gl.TEXTURE_2D, font.myName);
            gl.Color4f(color.X, color.Y, color.Z, color.W);

            fixed (float* pVertex = vertices, pTexture = texCoords)
            {
                gl.EnableClientState(gl.VERTEX_ARRAY);
                gl.EnableClientState(gl.TEXTURE_COORD_ARRAY);
                gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)pVertex);
                gl.TexCoordPointer(2, gl.FLOAT, 0, (IntPtr)pTexture);
                for (int i = 0; i < count; i++)
                {
                    gl.DrawArrays(gl.TRIANGLE_STRIP, i * 4, 4);
                }
                gl.DisableClientState(gl.VERTEX_ARRAY);
                gl.DisableClientState(gl.TEXTURE_COORD_ARRAY);
            }

            gl.Color4f(1, 1, 1, 1);
            gl.Disable(gl.TEXTURE_2D);
        }
    }
}
