/*
 * Lays out a scrollable list of child frames inside one Unity IMGUI scroll view, with thumb and
 * arrow-button styles built in the constructor from the given textures. Each Draw call installs
 * those styles into the active GUI skin's custom style array, measures the content as the furthest
 * right and bottom edge among the counted children, sizes the thumb against that content height,
 * then opens the scroll view, draws every child inside it and closes it. EntryCount decides which
 * children count: a negative value measures the visible children as they are, while zero or more
 * forces the first EntryCount children visible and hides the rest. AddChild accepts only frames
 * without a parent, and GetChildIndex finds a child by reference.
 */
using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 滚动视图控件，可以滚动列表中的项目
    /// </summary>
    public class ScrollView : RadioButtonGroup
    {
        #region Public Members

        /// <summary>
        /// 当前滚动条的进度
        /// </summary>
        public float Progress;

        #endregion Public Members

        #region Protected Members

        //列表内容的大小
        private UnityEngine.Vector2 m_v2InsideSize = UnityEngine.Vector2.zero;
        //列表内的条目数
        private int m_iEntryCount = -1;
        /// <summary>
        /// These styles are named in the constructor and placed into GUI.skin.customStyles on each
        /// Draw, where the skin's name-based style lookups can find them.
        /// </summary>
        protected GUIStyle m_gsThumbStyle = new GUIStyle();
        protected GUIStyle m_gsUpButtonStyle = new GUIStyle();
        protected GUIStyle m_gsDownButtonStyle = new GUIStyle();
        protected GUIStyle m_gsRigthButtonStyle = new GUIStyle();
        protected GUIStyle m_gsLeftButtonStyle = new GUIStyle();

        #endregion Protected Members

        #region Private Members

        /// <summary>
        /// Backing array handed to GUI.skin.customStyles at the start of every Draw; its six slots
        /// are then filled by index.
        /// </summary>
        private GUIStyle[] m_aCustomStyles = new GUIStyle[6];

        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strName">滚动视图控件的名字</param>
        /// <param name="strAnchor">锚点</param>
        /// <param name="v2LocalPosition">相对于父控件的位置</param>
        /// <param name="v2Size">大小</param>
        /// <param name="texNormalImage">背景图片</param>
        /// <param name="texThumbNormalImage">滚动条正常状态下的图片</param>
        /// <param name="texThumbHoverImage">滚动条鼠标悬浮状态下的图片</param>
        /// <param name="texThumbActiveImage">滚动条鼠标激活状态下的图片</param>
        /// <param name="texUpButtonNormalImage">上按钮正常状态下的图片</param>
        /// <param name="texUpButtonHoverImage">上按钮鼠标悬浮状态下的图片</param>
        /// <param name="texUpButtonActiveImage">上按钮鼠标激活</param>
        /// <param name="texDownButtonNormalImage">下按钮正常状态下的图片</param>
        /// <param name="texDownButtonHoverImage">下按钮鼠标悬浮状态下的图片</param>
        /// <param name="texDownButtonActiveImage">下按钮鼠标激活</param>
        /// <param name="strEffect">进入游戏时，窗体的效果</param>
        public ScrollView(string strName, string strAnchor, UnityEngine.Vector2 v2LocalPosition, UnityEngine.Vector2 v2Size, Texture2D texNormalImage, Texture2D texThumbNormalImage, Texture2D texThumbHoverImage, Texture2D texThumbActiveImage, Texture2D texUpButtonNormalImage, Texture2D texUpButtonHoverImage, Texture2D texUpButtonActiveImage, Texture2D texDownButtonNormalImage, Texture2D texDownButtonHoverImage, Texture2D texDownButtonActiveImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, 0, strEffect)
        {
            // One background for all three states, so the track looks the same on hover and press.
            Style.normal.background = texNormalImage;
            Style.hover.background = texNormalImage;
            Style.active.background = texNormalImage;

            // A background narrower than 5 pixels is not used for the width, and the thumb's width
            // is used instead; e.g. a 2-pixel background with a 12-pixel thumb gives a 12-pixel
            // track.
            if (texNormalImage.width < 5)
            {
                Style.fixedWidth = texThumbNormalImage.width;
            }
            else
            {
                Style.fixedWidth = texNormalImage.width;
            }

            Style.stretchWidth = true;
            Style.stretchHeight = true;

            m_gsThumbStyle.normal.background = texThumbNormalImage;
            m_gsThumbStyle.hover.background = texThumbHoverImage;
            m_gsThumbStyle.active.background = texThumbActiveImage;
            // The thumb width is fixed to its texture; its vertical padding is recomputed on every
            // Draw from the content height.
            m_gsThumbStyle.fixedWidth = texThumbNormalImage.width;

            m_gsUpButtonStyle.normal.background = texUpButtonNormalImage;
            m_gsUpButtonStyle.hover.background = texUpButtonHoverImage;
            m_gsUpButtonStyle.active.background = texUpButtonActiveImage;
            m_gsUpButtonStyle.fixedWidth = texUpButtonNormalImage.width;
            // Arrow buttons take the exact pixel size of their normal textures, and Draw subtracts
            // both heights to find the room left for the thumb.
            m_gsUpButtonStyle.fixedHeight = texUpButtonNormalImage.height;

            m_gsDownButtonStyle.normal.background = texDownButtonNormalImage;
            m_gsDownButtonStyle.hover.background = texDownButtonHoverImage;
            m_gsDownButtonStyle.active.background = texDownButtonActiveImage;
            m_gsDownButtonStyle.fixedWidth = texDownButtonNormalImage.width;
            m_gsDownButtonStyle.fixedHeight = texDownButtonNormalImage.height;

            m_gsUpButtonStyle.name = "upbutton";
            m_gsThumbStyle.name = "thumb";
            m_gsDownButtonStyle.name = "downbutton";
            m_gsRigthButtonStyle.name = "rightbutton";
            m_gsLeftButtonStyle.name = "leftbutton";

            // A first estimate 20 pixels smaller than the control on each axis; Draw resets it to
            // zero and measures it again before it is used.
            m_v2InsideSize = new Vector2(Size.x - 20f, Size.y - 20f);
        }

        /// <summary>
        /// 绘制当前控件
        /// </summary>
        /// <param name="bNeedAlign"></param>
        public override void Draw(bool bNeedAlign)
        {
            // GUI.skin is shared by every control, so the array is installed again on each draw
            // before its slots are filled.
            GUI.skin.customStyles = m_aCustomStyles;
            GUI.skin.customStyles[0] = m_gsUpButtonStyle;
            GUI.skin.customStyles[1] = m_gsThumbStyle;
            GUI.skin.customStyles[2] = m_gsDownButtonStyle;
            GUI.skin.customStyles[3] = m_gsRigthButtonStyle;
            GUI.skin.customStyles[5] = m_gsLeftButtonStyle;

            int iChildrenCount = m_frmChildren.Count;
            // The content size is reset first; with no children the method returns here, so
            // nothing is drawn, not even the background or the scroll view.
            m_v2InsideSize = UnityEngine.Vector2.zero;

            if (iChildrenCount == 0)
            {
                return;
            }

            // With a negative EntryCount (the default -1), each child's visibility is left alone
            // and only the visible ones are measured.
            if (m_iEntryCount < 0)
            {
                for (int i = 0; i < ChildrenCount; i++)
                {
                    if (m_frmChildren[i].Visible)
                    {
                        // Content width is the largest right edge (x + width) among counted
                        // children; e.g. children at x 0 width 100 and x 50 width 80 give 130.
                        if (m_frmChildren[i].LocalPosition.x + m_frmChildren[i].Size.x > m_v2InsideSize.x)
                        {
                            m_v2InsideSize.x = m_frmChildren[i].LocalPosition.x + m_frmChildren[i].Size.x;
                        }

                        if (m_frmChildren[i].LocalPosition.y + m_frmChildren[i].Size.y > m_v2InsideSize.y)
                        {
                            m_v2InsideSize.y = m_frmChildren[i].LocalPosition.y + m_frmChildren[i].Size.y;
                        }
                    }
                }
            }
            else
            {
                // With EntryCount set, visibility is forced by index: EntryCount 3 with 5 children
                // shows indices 0 to 2, hides 3 and 4, and measures only the shown ones.
                for (int i = 0; i < iChildrenCount; i++)
                {
                    if (i < m_iEntryCount)
                    {
                        //开启控件
                        m_frmChildren[i].Visible = true;

                        if (m_frmChildren[i].LocalPosition.x + m_frmChildren[i].Size.x > m_v2InsideSize.x)
                        {
                            m_v2InsideSize.x = m_frmChildren[i].LocalPosition.x + m_frmChildren[i].Size.x;
                        }

                        if (m_frmChildren[i].LocalPosition.y + m_frmChildren[i].Size.y > m_v2InsideSize.y)
                        {
                            m_v2InsideSize.y = m_frmChildren[i].LocalPosition.y + m_frmChildren[i].Size.y;
                        }
                    }
                    else
                    {
                        //关闭控件
                        m_frmChildren[i].Visible = false;
                    }
                }
            }

            //检查是否需要滚动
            if (m_v2InsideSize.y > Size.y)
            {
                // ScrollMax.y is the distance the content can scroll; e.g. content 500 high in a
                // 300 view gives 200. When the content fits, this line is skipped and the field
                // keeps whatever value it had.
                ScrollMax.y = m_v2InsideSize.y - Size.y;
            }

            //计算滚动条大小
            float fThumbMaxHeight = Size.y - m_gsUpButtonStyle.normal.background.height - m_gsDownButtonStyle.normal.background.height;
            // The thumb height is the visible fraction of the track between the arrow buttons;
            // e.g. a 300-high view with 20-high buttons gives a 260 track, and 600 of content
            // gives 300 / 600 * 260 = 130.
            float fThumbHeight = Size.y / m_v2InsideSize.y * fThumbMaxHeight;
            // Padding per side comes from the thumb texture height minus the computed thumb
            // height, scaled by track over free track and halved; in the example above a 10-high
            // texture gives (10 - 130) * 260 / (260 - 130) / 2 = -120, truncated to int for
            // RectOffset.
            float fPadTop = (m_gsThumbStyle.normal.background.height - fThumbHeight) * fThumbMaxHeight / (fThumbMaxHeight - fThumbHeight) / 2;
            m_gsThumbStyle.padding = new RectOffset(0, 0, (int)fPadTop, (int)fPadTop);

            //绘制滚动视图
            ScrollPosition = GUI.BeginScrollView(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), ScrollPosition, new Rect(0, 0, m_v2InsideSize.x, m_v2InsideSize.y), m_gsEmptyStyle, Style);

            // Zeroed after the view rect has been built from it; drawing between BeginScrollView
            // and EndScrollView uses coordinates relative to the content area's top-left.
            WorldPosition = UnityEngine.Vector2.zero;

            //绘制滚动视图中的条目
            for (int i = 0; i < ChildrenCount; i++)
            {
                // Draw(true) is called on every child, whatever its Visible flag.
                m_frmChildren[i].Draw(true);
            }

            //对齐自己
            Align();

            // Pairs with BeginScrollView above; the early return for no children comes before
            // Begin, so every path that opens the view also closes it.
            GUI.EndScrollView();
        }

        /// <summary>
        /// A frame that already has a parent, this control included, is rejected with a log message
        /// and not added again, so a frame is never in two child lists.
        /// </summary>
        public override void AddChild(Frame frmChild)
        {
            if (frmChild.Parent == null)
            {
                m_frmChildren.Add(frmChild);
                frmChild.Parent = this;
            }
            else
            {
                Debug.Log("Already has a parent");
            }
        }

        /// <summary>
        /// Linear search by reference; returns -1 when the frame is not a child.
        /// </summary>
        public int GetChildIndex(Frame frmChild)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i] == frmChild)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// 列表内的条目数
        /// </summary>
        public int EntryCount
        {
            get { return m_iEntryCount; }
            // Takes effect on the next Draw; any negative value returns to measuring the visible
            // children without changing their visibility.
            set { m_iEntryCount = value; }
        }

        /// <summary>
        /// 最大的位置数。（位置数=列表长度-列表可见部分的长度）
        /// </summary>
        public UnityEngine.Vector2 ScrollMax = UnityEngine.Vector2.zero;

        /// <summary>
        /// 滚动视图当前的滚动位置
        /// </summary>
        public UnityEngine.Vector2 ScrollPosition = UnityEngine.Vector2.zero;

        #endregion Public Properties
    }
}
