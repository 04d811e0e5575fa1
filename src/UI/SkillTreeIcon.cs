/*
 * Draws a skill-tree button, plus a connector line from a prerequisite icon, which is another
 * child of the same parent found by index. Setting PremiseIndex builds the line once: DrawLine
 * picks one of three shapes from the relative x of the two icons, computes start and end points on
 * their edges, paints a texture of that size pixel by pixel and stores where it goes. Draw renders
 * the button through the base class and then, when an index and a texture exist, draws the stored
 * texture at that spot. The line is built from world positions at the moment the index is set, so
 * both icons need their final positions by then.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 技能图标控件
    /// </summary>
    public class SkillTreeIcon : Button
    {
        #region Public Methods

        /// <summary>
        /// 技能图标控件
        /// </summary>
        /// <param name="strName">控件名字</param>
        /// <param name="strAnchor">锚点</param>
        /// <param name="v2LocalPosition">相对于父控件的位置</param>
        /// <param name="v2Size">控件大小</param>
        /// <param name="strContent">控件上的文字</param>
        /// <param name="roTextOffset">文字的偏移量</param>
        /// <param name="clrNormalColor">正常状态下的颜色</param>
        /// <param name="clrHoverColor">鼠标滑过状态下的颜色</param>
        /// <param name="clrActiveColor">鼠标按下状态下的颜色</param>
        /// <param name="texNormalImage">正常状态下的图片</param>
        /// <param name="texHoverImage">鼠标滑过状态下的图片</param>
        /// <param name="texActiveImage">鼠标点击状态下的图片</param>
        public SkillTreeIcon(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, RectOffset roTextOffset, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor, Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage, string strHoverEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, roTextOffset, clrNormalColor, clrHoverColor, clrActiveColor, texNormalImage, texHoverImage, texActiveImage, null, strHoverEffect)
        {
        }

        /// <summary>
        /// 绘制控件
        /// </summary>
        /// <param name="bNeedAlign"></param>
        public override void Draw(bool bNeedAlign)
        {
            if (!Visible)
            {
                return;
            }

            base.Draw(bNeedAlign);

            //如果没有前置技能，那么不需要绘制连接线
            if (m_iPremiseIndex < 0 || m_texLineFromPremise == null)
            {
                return;
            }

            // The line is drawn at its stored world position and natural pixel size, not relative
            // to this control's rect.
            GUI.DrawTexture(new Rect(m_v2LineTexturePos.x, m_v2LineTexturePos.y, m_texLineFromPremise.width, m_texLineFromPremise.height), m_texLineFromPremise);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// 绘制前置技能与此技能的连接线
        /// </summary>
        private void DrawLine()
        {
            // The prerequisite is looked up among the parent's children; if it is not a
            // SkillTreeIcon, no new texture is made and any earlier one stays.
            SkillTreeIcon iconPremise = Parent.GetChild(m_iPremiseIndex) as SkillTreeIcon;
            if (iconPremise == null)
            {
                return;
            }

            Vector2 v2StartPoint = Vector2.zero;
            Vector2 v2EndPoint = Vector2.zero;

            // Offsets are relative to each icon's top-left; the end y is never set and stays 0, so
            // every line ends at this icon's top edge.
            if (WorldPosition.x > iconPremise.WorldPosition.x)
            {
                //前置技能图标的右边
                v2StartPoint.x = Size.x;
                // Integer division halves the line width; e.g. a 64 by 64 icon with width 4 gives
                // start (64, 30) on the prerequisite and end (34, 0) on this icon.
                v2StartPoint.y = Size.y / 2 - m_iLineWidth / 2;

                //本技能图标的上边
                v2EndPoint.x = Size.x / 2 + m_iLineWidth / 2;
            }
            //前置技能图标和本技能图标的X坐标相等(同一列)
            else if (WorldPosition.x == iconPremise.WorldPosition.x)
            {
                //前置技能图标的下边
                v2StartPoint.x = Size.x / 2 - m_iLineWidth / 2;
                // With 64-pixel icons this gives start (30, 64) and end (34, 0), so the line box
                // is exactly the line width wide.
                v2StartPoint.y = Size.y;

                //本技能图标的上边
                v2EndPoint.x = Size.x / 2 + m_iLineWidth / 2;
            }
            //前置技能图标的X坐标大于本技能图标的X坐标
            else
            {
                //前置技能图标的左边
                v2StartPoint.y = Size.y / 2 - m_iLineWidth / 2;

                //本技能图标的上边
                v2EndPoint.x = Size.x / 2 - m_iLineWidth / 2;
            }

            // Both points in world space; the texture size below is the absolute difference,
            // covering the box between them whatever their order.
            Vector2 v2Premise = iconPremise.WorldPosition + v2StartPoint;
            Vector2 v2Ink = WorldPosition + v2EndPoint;

            Vector2 v2LineVector = v2Ink - v2Premise;
            v2LineVector.x = Mathf.Abs(v2LineVector.x);
            v2LineVector.y = Mathf.Abs(v2LineVector.y);

            //绘制线条

            //前置技能图标在左侧
            if (WorldPosition.x > iconPremise.WorldPosition.x)
            {
                // SetPixel uses a bottom-left origin. Pixels are opaque black where x/w + y/h lies
                // between 1 and 1 - length * width / (h * w), a band along the top-left to
                // bottom-right diagonal as displayed; e.g. a 100 by 60 box gives a band from 0.922
                // to 1.
                m_texLineFromPremise = new Texture2D((int)v2LineVector.x, (int)v2LineVector.y);
                for (int x = 0; x < v2LineVector.x; x++)
                {
                    for (int y = 0; y < v2LineVector.y; y++)
                    {
                        float fSlope = (float)x / v2LineVector.x + (float)y / v2LineVector.y;
                        if (fSlope <= 1 && fSlope >= (v2LineVector.x - v2LineVector.magnitude / v2LineVector.y * m_iLineWidth) / v2LineVector.x)
                        {
                            m_texLineFromPremise.SetPixel(x, y, new Color(0, 0, 0, 1));
                        }
                        else
                        {
                            m_texLineFromPremise.SetPixel(x, y, new Color(0, 0, 0, 0));
                        }
                    }
                }
            }
            //前置技能图标和本技能的X坐标相等(即同一列)
            else if (WorldPosition.x == iconPremise.WorldPosition.x)
            {
                // Same column: the whole box is filled, giving a solid vertical bar.
                m_texLineFromPremise = new Texture2D((int)v2LineVector.x, (int)v2LineVector.y);
                for (int x = 0; x < v2LineVector.x; x++)
                {
                    for (int y = 0; y < v2LineVector.y; y++)
                    {
                        m_texLineFromPremise.SetPixel(x, y, new Color(0, 0, 0, 1));
                    }
                }
            }
            //前置技能图标在本技能的右侧
            else
            {
                // Pixels are opaque where x/w - y/h lies between 0 and length * width / (h * w), a
                // band beside the diagonal running from the box's bottom-left to its top-right as
                // displayed; every other pixel is fully transparent.
                m_texLineFromPremise = new Texture2D((int)v2LineVector.x, (int)v2LineVector.y);
                for (int x = 0; x < v2LineVector.x; x++)
                {
                    for (int y = 0; y < v2LineVector.y; y++)
                    {
                        float fSlope = (float)x / v2LineVector.x - (float)y / v2LineVector.y;
                        if (fSlope >= 0 && fSlope <= v2LineVector.magnitude / v2LineVector.y * m_iLineWidth / v2LineVector.x)
                        {
                            m_texLineFromPremise.SetPixel(x, y, new Color(0, 0, 0, 1));
                        }
                        else
                        {
                            m_texLineFromPremise.SetPixel(x, y, new Color(0, 0, 0, 0));
                        }
                    }
                }
            }

            // Apply uploads the SetPixel changes; without it the texture would draw with its
            // initial content.
            m_texLineFromPremise.Apply();

            // The box's top-left is the start point, with x moved to the end point when that lies
            // further left, as when the prerequisite is on the right; y is the start's in every
            // case.
            m_v2LineTexturePos = v2Premise;
            if (v2Ink.x < v2Premise.x)
            {
                m_v2LineTexturePos.x = v2Ink.x;
            }
        }

        #endregion Protected Methods

        #region Public Properties

        public int PremiseIndex
        {
            get { return m_iPremiseIndex; }
            set
            {
                // Every assignment rebuilds the line texture from current positions, even when the
                // value is unchanged.
                m_iPremiseIndex = value;
                //重绘线条
                DrawLine();
            }
        }

        #endregion Public Properties

        #region Private Members

        private Texture2D m_texLineFromPremise;//前置技能图片到本技能图片的连线
        /// <summary>
        /// -1 means no prerequisite; Draw skips the line for any negative value.
        /// </summary>
        private int m_iPremiseIndex = -1;       //前置技能的索引
        /// <summary>
        /// Halved with integer division, so an odd width such as 5 gives 2 on each side.
        /// </summary>
        private int m_iLineWidth = 4;       //线的宽度
        /// <summary>
        /// World-space top-left where Draw places the line texture; written only by DrawLine.
        /// </summary>
        private Vector2 m_v2LineTexturePos = Vector2.zero;

        #endregion Private Members
    }
}
