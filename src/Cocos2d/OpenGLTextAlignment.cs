using System.Drawing.Text;
using System.Linq.Expressions;

namespace Cocos2d
{
    /// <summary>
    /// Specifies the alignment of the text when using Advanced Text.  
    /// </summary>
    internal enum OpenGLTextAlignment
    {
        /// <summary>
        /// Align the text to the left side of the bounding box.  Has no impact unless the bounding box 
        /// is wider than the text.
        /// </summary>
        Left,

        /// <summary>
        /// Align the text to the center of the bounding box.  Has no impact unless the bounding box 
        /// is wider than the text.
        /// </summary>
        Center,

        /// <summary>
        /// Align the text to the right side of the bounding box.  Has no impact unless the bounding box 
        /// is wider than the text.
        /// </summary>
        Right,

        /// <summary>
        /// Align the text to the left and right side of the bounding box. This will increase the size of the space character
        /// until the text fills the bounding box.   Has no impact unless the bounding box is wider than the text.
        /// </summary>
        Justified
    }
}
