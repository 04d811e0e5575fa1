/*
 * Radio button whose text is laid out beside its image rather than over it. The constructor builds
 * two GUI styles: Style for the unselected toggle, with on* states carrying the selected images,
 * and m_gsSelectedStyle for the selected label, each with its own normal, hover and active colours
 * and images. DrawUI draws a clickable toggle while unselected and a plain label once selected, so
 * a selected button cannot be clicked again. Selection only ends when something else clears it.
 */
using UnityEngine;
using STAR;

namespace UI
{
    public class RadioButtonNotOverlay : RadioButton
    {
        #region Frame

        public RadioButtonNotOverlay(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor,
            Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage,
            Texture2D texSelectedNormalImage, Texture2D texSelectedHoverImage, Texture2D texSelectedActiveImage,
            string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            // With a normal image, the text is pushed right by the button's height, and the right
            // overflow is height minus width. For example, size 200x40 gives padding 40 and
            // overflow -160. Without an image, both stay 0.
            int iTextPadding = 0;
            int iTextOverflow = 0;
            if (texNormalImage != null)
            {
                iTextPadding = (int)v2Size.y;
                iTextOverflow = (int)(v2Size.y - v2Size.x);
            }

            Style.normal.textColor = clrNormalColor;
            Style.normal.background = texNormalImage;
            Style.hover.textColor = clrHoverColor;
            Style.hover.background = texHoverImage;
            Style.active.textColor = clrActiveColor;
            Style.active.background = texActiveImage;
            Style.onNormal.textColor = clrNormalColor;
            Style.onNormal.background = texSelectedNormalImage;
            Style.onHover.textColor = clrHoverColor;
            Style.onHover.background = texSelectedHoverImage;
            Style.onActive.textColor = clrActiveColor;
            Style.onActive.background = texSelectedActiveImage;

            // Layout settings apply only when there is text. An image-only button keeps the
            // default padding, alignment and clipping.
            if (m_strContent != string.Empty)
            {
                Style.padding = new RectOffset(iTextPadding, 0, 0, 0);
                Style.overflow = new RectOffset(0, iTextOverflow, 0, 0);
                Style.imagePosition = ImagePosition.ImageLeft;
                Style.alignment = TextAnchor.MiddleCenter;
                Style.clipping = TextClipping.Clip;
                Style.stretchWidth = true;
                Style.stretchHeight = false;
            }

            // The selected style reuses the selected images for its plain states, so the label
            // drawn while selected shows them without needing the on* states.
            m_gsSelectedStyle.normal.textColor = clrNormalColor;
            m_gsSelectedStyle.normal.background = texSelectedNormalImage;
            m_gsSelectedStyle.hover.textColor = clrHoverColor;
            m_gsSelectedStyle.hover.background = texSelectedHoverImage;
            m_gsSelectedStyle.active.textColor = clrActiveColor;
            m_gsSelectedStyle.active.background = texSelectedActiveImage;

            // Same text-only layout as Style, so the text sits in the same place whether selected
            // or not.
            if (m_strContent != string.Empty)
            {
                m_gsSelectedStyle.padding = new RectOffset(iTextPadding, 0, 0, 0);
                m_gsSelectedStyle.overflow = new RectOffset(0, iTextOverflow, 0, 0);
                m_gsSelectedStyle.imagePosition = ImagePosition.ImageLeft;
                m_gsSelectedStyle.alignment = TextAnchor.MiddleCenter;
                m_gsSelectedStyle.clipping = TextClipping.Clip;
                m_gsSelectedStyle.stretchWidth = true;
                m_gsSelectedStyle.stretchHeight = false;
            }
        }

        #endregion

        #region Draw

        protected override void DrawUI()
        {
            if (!m_bSelected)
            {
                // The toggle is always drawn unchecked. It returns true only on the frame it is
                // clicked, which is when selection happens.
                if (GUI.Toggle(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), false, m_strContent, Style))
                {
                    STAR.Singleton<STAR.Sound.UISoundManager>.Instance.PlaySound(STAR.Sound.UISoundManager.UISoundType.Press, false);
                    // Sets the field directly rather than going through IsSelected, so OnSelected
                    // and its "Selected" effect do not run here. A parent ButtonGroup, if any, is
                    // then told through OnSelectChanged.
                    m_bSelected = true;

                    if (Parent is ButtonGroup)
                    {
                        ButtonGroup parent = Parent as ButtonGroup;
                        parent.OnSelectChanged(this);
                    }
                }
            }
            else
            {
                // Copies the current font each frame, so the selected label matches the toggle's
                // font even if Style.font changes later.
                m_gsSelectedStyle.font = Style.font;
                GUI.Label(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_strContent, m_gsSelectedStyle);
            }
        }

        #endregion
    }
}
