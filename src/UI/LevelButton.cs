/*
 * Implements a level-select radio button with three looks: selectable (hover texture), locked and
 * selected. Whether it shows its child frames depends on the Completed flag, which a
 * LevelButtonGroup sets.
 */
using UnityEngine;
using STAR;
using STAR.Sound;

namespace UI
{
	public class LevelButton : RadioButton
	{
		private bool m_bCompleted = false;
		private bool m_bLocked = false;
		private Texture2D m_texLocked;
		private Texture2D m_texSelected;

		#region constructor
		public LevelButton (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage, string strEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
		{
			// The hover texture is used for every interactive state. The normal and active
			// textures passed in become the locked and selected pictures instead.
			Style.normal.background = texHoverImage;
			Style.hover.background = texHoverImage;
			Style.active.background = texHoverImage;
			
			m_texLocked=texNormalImage;
			m_texSelected=texActiveImage;
		}
		#endregion
		
		#region DrawUI
		protected override void DrawUI()
		{
			// Only an unselected, unlocked button is drawn as a toggle. Locked and selected
			// buttons are flat textures that cannot be clicked.
			if (!m_bSelected && !m_bLocked)
			{
				if (GUI.Toggle(new Rect(
					WorldPosition.x,
					WorldPosition.y, 
					Size.x,
					Size.y),
					false,
					m_strContent,
					Style))
				{
					Singleton<UISoundManager>.Instance.PlaySound(UISoundManager.UISoundType.Press, false);
					// Selecting the button here does not deselect its siblings. It is left to the
					// parent group's OnSelectChanged to update the others.
					IsSelected=true;

					if (Parent is ButtonGroup)
					{
						ButtonGroup bgButtonGroup = Parent as ButtonGroup;
						bgButtonGroup.OnSelectChanged(this);
					}
				}
			}
			else if (m_bLocked)
			{
				GUI.DrawTexture(new Rect(
					WorldPosition.x,
					WorldPosition.y, 
					Size.x,
					Size.y),
					m_texLocked);
			}
			else
			{
				GUI.DrawTexture(new Rect(
					WorldPosition.x,
					WorldPosition.y, 
					Size.x,
					Size.y),
					m_texSelected);
			}
			
			// Child visibility is set again on every draw, so any visibility a child sets for
			// itself is overridden by Completed.
			for (int i = 0; i < m_frmChildren.Count; ++i)
			{
				if (!m_bCompleted)
				{
					m_frmChildren[i].Visible=false;
				}
				else
				{
					m_frmChildren[i].Visible=true;
				}
			}
		}

		public override void OnMouseOver ()
		{
			if (!m_bSelected && !m_bLocked)
			{
				Singleton<UISoundManager>.Instance.PlaySound(UISoundManager.UISoundType.Hover, false);
				base.OnMouseOver ();
			}
		}
		#endregion
		
		#region mouse input
		public override bool DoubleClick (Vector2 v2MousePosition)
		{
			// A double click is ignored outside the button or while it is locked. The button's own
			// handler takes priority; otherwise the first visible child that handles it wins.
			if (!IsMouseRollover(v2MousePosition))
				return false;
			
			if (Locked)
				return false;
			
			if (m_eDoubleClickEvent != null)
			{
				m_eDoubleClickEvent.Invoke();
				return true;
			}
			
			for (int i = 0; i < m_frmChildren.Count; ++i)
			{
				if (m_frmChildren[i].Visible && m_frmChildren[i].DoubleClick(v2MousePosition))
					return true;
			}
			
			return false;
		}
		#endregion		

		#region property
		public bool Completed
		{
			get { return m_bCompleted; }
			set { m_bCompleted = value; }
		}
		
		public bool Locked
		{
			get { return m_bLocked; }
			set { m_bLocked = value; }
		}
		#endregion
	}
}
