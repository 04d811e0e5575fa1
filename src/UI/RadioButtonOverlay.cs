/*
 * Radio button with its text drawn on top of its image, padded by a caller-given offset and
 * centred. Like RadioButtonNotOverlay, it draws a clickable toggle while unselected and a
 * non-clickable label once selected, using a separate selected style. That selected style uses the
 * hover colour for all three states. Clicking selects through IsSelected and then notifies a
 * parent ButtonGroup.
 */
using UnityEngine;

namespace UI
{
    public class RadioButtonOverlay : RadioButton
    {
        #region Frame

        public RadioButtonOverlay(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, RectOffset roTextOffset, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor,
            Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage,
            Texture2D texSelectedNormalImage, Texture2D texSelectedHoverImage, Texture2D texSelectedActiveImage,
            string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            // The offset is applied as padding to both styles, so text keeps its position when the
            // button switches between toggle and label.
            Style.padding = roTextOffset;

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

            Style.alignment = TextAnchor.MiddleCenter;

            m_gsSelectedStyle.padding = roTextOffset;

            // All selected states use the hover text colour, so selected text keeps the
            // highlighted colour while the label is shown.
            m_gsSelectedStyle.normal.textColor = clrHoverColor;
            m_gsSelectedStyle.normal.background = texSelectedNormalImage;
            m_gsSelectedStyle.hover.textColor = clrHoverColor;
            m_gsSelectedStyle.hover.background = texSelectedHoverImage;
            m_gsSelectedStyle.active.textColor = clrHoverColor;
            m_gsSelectedStyle.active.background = texSelectedActiveImage;

            m_gsSelectedStyle.alignment = TextAnchor.MiddleCenter;
        }

        #endregion

        #region Draw

        protected override void DrawUI()
        {
            if (!m_bSelected)
            {
                if (GUI.Toggle(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), false, m_strContent, Style))
                {
                    STAR.Singleton<STAR.Sound.UISoundManager>.Instance.PlaySound(STAR.Sound.UISoundManager.UISoundType.Press, false);
                    // Goes through IsSelected, so OnSelected runs and applies the "Selected"
                    // effect before the parent group is notified.
                    IsSelected = true;

                    if (Parent is ButtonGroup)
                    {
                        ButtonGroup parent = Parent as ButtonGroup;
                        parent.OnSelectChanged(this);
                    }
                }
            }
            else
            {
                // The font is refreshed each frame so the selected label matches the toggle's
                // current font.
                m_gsSelectedStyle.font = Style.font;
                GUI.Label(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_strContent, m_gsSelectedStyle);
            }
        }

        #endregion
    }
}
