/*
 * Wraps Unity's IMGUI horizontal or vertical slider in a frame, drawing a background texture under
 * the track and, for left to right only, an overlay on the unfinished part. The constructor turns
 * the direction string into EDirectionType and sizes the thumb for a horizontal or vertical track.
 * DrawUI reads the slider's value back each pass and raises the frame's event when it differs from
 * the stored progress. The slider range is 0 to 1, with the reversed directions passing 1 as the
 * left or top value.
 */
using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 滑动条控件
    /// </summary>
    public class Slider : Frame
    {
        /// <summary>
        /// 进度条的展开方向
        /// </summary>
        protected enum EDirectionType
        {
            /// <summary>
            /// Lowercase because the constructor lowercases the direction string before Enum.Parse;
            /// the first member is the default when no direction is given.
            /// </summary>
            lefttoright,
            righttoleft,
            uptodown,
            downtoup,
        }

        #region Protected Members
        protected float m_fProgress;
        protected EDirectionType m_eDirection;
        /// <summary>
        /// Drawn under the whole track in every direction.
        /// </summary>
        protected Texture2D m_texInProgress;
        /// <summary>
        /// Overlay for the unfinished part, drawn only for lefttoright.
        /// </summary>
        protected Texture2D m_texOutProgress;
        protected GUIStyle m_gsThumbStyle = new GUIStyle();
        protected string m_strDirection = string. Empty;
        #endregion

        #region Public Methods

        /// <summary>
        /// 滑动条控件
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strAnchor"></param>
        /// <param name="v2LocalPosition"></param>
        /// <param name="v2Size"></param>
        /// <param name="texNormalImage"></param>
        /// <param name="texHoverImage"></param>
        /// <param name="texThumbNormalImage"></param>
        /// <param name="texThumbHoverImage"></param>
        /// <param name="texThumbActiveImage"></param>
        /// <param name="strDirection"></param>
        /// <param name="strEffect"></param>
        public Slider(string strName, string strAnchor, UnityEngine.Vector2 v2LocalPosition, UnityEngine.Vector2 v2Size, Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texThumbNormalImage, Texture2D texThumbHoverImage, Texture2D texThumbActiveImage, string strDirection, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
        {
            // The hover image is used as the unfinished-part overlay, not as a hover state.
            m_texInProgress = texNormalImage;
            m_texOutProgress = texHoverImage;

            // The track style has no background, so only the textures drawn in DrawUI show under
            // the thumb.
            Style.normal.background = null;
            Style.hover.background = null;
            Style.active.background = null;

            m_gsThumbStyle.normal.background = texThumbNormalImage;
            // Missing hover or active thumb images fall back to the normal one.
            if (texThumbHoverImage != null)
            {
                m_gsThumbStyle.hover.background = texThumbHoverImage;
            }
            else
            {
                m_gsThumbStyle.hover.background = texThumbNormalImage;
            }

            if (texThumbActiveImage != null)
            {
                m_gsThumbStyle.active.background = texThumbActiveImage;
            }
            else
            {
                m_gsThumbStyle.active.background = texThumbNormalImage;
            }

            // Horizontal default: thumb as wide as its texture and as tall as the control.
            m_gsThumbStyle.fixedWidth = texThumbNormalImage.width;
            m_gsThumbStyle.fixedHeight = v2Size.y;

            // An empty string keeps lefttoright; a name not in the enum makes Enum.Parse throw an
            // ArgumentException, and null throws at ToLower.
            if (strDirection != string.Empty)
            {
                m_eDirection = (EDirectionType)System.Enum.Parse(typeof(EDirectionType), strDirection.ToLower());
            }

            // Vertical tracks swap this: full control width and texture height.
            if (m_eDirection == EDirectionType.uptodown || m_eDirection == EDirectionType.downtoup)
            {
                m_gsThumbStyle.fixedWidth = v2Size.x;
                m_gsThumbStyle.fixedHeight = texThumbNormalImage.height;
            }
        }

        /// <summary>
        /// 绘制控件
        /// </summary>
        protected override void DrawUI()
        {
            //绘制已经完成的部分
            if (m_texInProgress != null)
            {
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_texInProgress);
            }

            float fResult = 0f;

            switch (m_eDirection)
            {
                case EDirectionType.lefttoright:
                    //绘制未完成的部分-根据方向不同
                    if (m_texOutProgress != null)
                    {
                        // The overlay starts at the progress fraction of the width; e.g. a
                        // 200-wide slider at 0.25 covers from x + 50 to x + 200.
                        GUI.DrawTexture(new Rect(WorldPosition.x + Size.x * m_fProgress, WorldPosition.y, Size.x * (1 - m_fProgress), Size.y), m_texOutProgress);
                    }

                    fResult = GUI.HorizontalSlider(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_fProgress, 0, 1, Style, m_gsThumbStyle);
                    break;

                case EDirectionType.righttoleft:
                    // Left value 1 and right value 0 reverse the slider, so moving the thumb right
                    // lowers the value.
                    fResult = GUI.HorizontalSlider(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_fProgress, 1, 0, Style, m_gsThumbStyle);
                    break;

                case EDirectionType.uptodown:
                    fResult = GUI.VerticalSlider(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_fProgress, 0, 1, Style, m_gsThumbStyle);
                    break;

                case EDirectionType.downtoup:
                    fResult = GUI.VerticalSlider(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_fProgress, 1, 0, Style, m_gsThumbStyle);
                    break;
            }
            
            // The event fires only on change and after m_fProgress is updated, so a handler
            // reading Progress sees the new value; setting Progress from code does not fire it.
            if (fResult != m_fProgress)
            {
                m_fProgress = fResult;
                if (m_eEvent != null)
                {
                    m_eEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// All three drag overrides return true and do nothing else; the value changes only through
        /// the IMGUI slider in DrawUI or through Progress.
        /// </summary>
        public override bool StartDrag(Vector2 v2MousePosition)
        {
            return true;
        }

        public override bool DragMove(Vector2 v2MousePosition)
        {
            return true;
        }

        public override bool EndDrag(Vector2 v2MousePosition)
        {
            return true;
        }
        #endregion Public Methods
        
        #region Public Properties

        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            get { return m_fProgress; }
            // Stored as given with no clamping; the next DrawUI passes it to the slider.
            set { m_fProgress = value; }
        }

        /// <summary>
        /// 滑动块的宽度（此参数用于修改滑动块的宽度，而外部尺寸的属性是与贴图绑定的，所以无法修改。）
        /// </summary>
        public float ThumbWidth
        {
            get { return m_gsThumbStyle.fixedWidth; }
            // Changes the thumb style's fixed width for the next draw; for vertical sliders this
            // replaces the control width set in the constructor.
            set { m_gsThumbStyle.fixedWidth = value; }
        }

        #endregion Public Properties
    }
}
