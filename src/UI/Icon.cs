/*
 * Defines a clickable icon button that shows one texture in every button state and can be put into
 * a timed cooldown during which clicks and drags are swallowed. Each frame DrawUI draws the
 * button, routes clicks to RaiseEvent, advances the cooldown clock from Time.time and calls the
 * EndCoolDown and DrawCoolDown hooks, which subclasses override. A click goes to the button's own
 * event if one is set, otherwise to a parent ButtonGroup. EndDrag gives that order the other way
 * round.
 */
using UnityEngine;
using STAR;
using STAR.Sound;

namespace UI
{
	public class Icon : Button
	{
		public Texture2D IconImage;
		
		public bool IsCDing = false;
		protected float m_fCDStartTime;
		protected float m_fCDTotalTime;
		protected float m_fCDPassedTime;
		
		protected Vector2 m_v2HalfSize;
        public bool CanBeUsed = true;
        protected bool m_bCanDrag = true;
		
		#region constructor
		public Icon (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, RectOffset roTextOffset, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor, Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage, Texture2D texDisableImage, Texture2D texIconImage, string strHoverEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, strContent, roTextOffset, clrNormalColor, clrHoverColor, clrActiveColor, texNormalImage, texHoverImage, texActiveImage, texDisableImage, strHoverEffect)
		{
			// The icon texture replaces the base button's per-state images, so normal, hover and
			// active all look the same.
			IconImage = texIconImage;
			Style.normal.background = texIconImage;
			Style.hover.background = texIconImage;
			Style.active.background = texIconImage;
			
			m_v2HalfSize=v2Size/2;
		}
		#endregion
		
		#region DrawUI
		protected override void DrawUI()
		{
            // CanBeUsed blocks clicks like Disabled, but the icon is still drawn with
            // DisableStyle, and a click there only plays the PressDisable sound.
            if (Disabled || !CanBeUsed)
            {
                if (UnityEngine.GUI.Button(new UnityEngine.Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), string.Empty, DisableStyle))
                {
                    Singleton<UISoundManager>.Instance.PlaySound(UISoundManager.UISoundType.PressDisable, false);
                }
            }
			else if(UnityEngine.GUI.Button(new UnityEngine.Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), string.Empty, Style) && !IsCDing)
			{
				RaiseEvent();
			}
			
			// The cooldown check runs after the button is drawn. On the frame the time runs out,
			// EndCoolDown fires and DrawCoolDown is still called once with IsCDing already false.
			if (IsCDing)
			{
				m_fCDPassedTime = Time.time - m_fCDStartTime;
				if (m_fCDPassedTime >= m_fCDTotalTime)
				{
					IsCDing = false;
					EndCoolDown();
				}
				DrawCoolDown();
			}
		}
		
		protected override void RaiseEvent()
		{
			// This repeats the checks in DrawUI because other callers, such as the base class, may
			// call RaiseEvent directly.
			if (IsCDing || Disabled)
				return;
			
			Singleton<UISoundManager>.Instance.PlaySound(UISoundManager.UISoundType.Press, false);
			
			if (m_eEvent != null)
			{
				m_eEvent.Invoke();
			}
			else if (Parent is ButtonGroup)
			{
				(Parent as ButtonGroup).OnSelectChanged(this);
			}
		}
		
		public override void Draw (bool bNeedAlign)
		{
			base.Draw (bNeedAlign);
		}
		
		/// <summary>
		/// Clears the icon texture reference and stops any cooldown. The Style backgrounds set in
		/// the constructor are left as they are.
		/// </summary>
		public void Clear()
		{
			IconImage=null;
			IsCDing=false;
			ClearCDTexture();
		}
		#endregion

		#region CD
		
		public void ClearCDTexture()
		{
			IsCDing = false;
		}
		
		/// <summary>
		/// Passing the time already elapsed lets a cooldown resume partway through. For example,
		/// with total 10 and passed 4 at Time.time 100, the start becomes 96 and the cooldown ends
		/// once Time.time reaches 106. A total of zero or less just cancels any running cooldown.
		/// </summary>
		public void StartCoolDown(float fCDTotalTime, float fCDPassedTime)
		{			
			ClearCDTexture();

			if (fCDTotalTime <= 0)
				return;
			
			m_fCDStartTime = Time.time - fCDPassedTime;
			m_fCDTotalTime = fCDTotalTime;
			m_fCDPassedTime = fCDPassedTime;
			IsCDing = true;
		}
		
		protected virtual void EndCoolDown()
		{

		}
		
		protected virtual void DrawCoolDown()
		{

		}
		#endregion
		
		#region mouse input		
		/// <summary>
		/// While cooling down, drags are reported as handled so no other frame takes them.
		/// </summary>
		public override bool StartDrag(Vector2 v2MousePosition)
		{
			if (IsCDing)
				return true;
			
			return base.StartDrag(v2MousePosition);
		}
		
		public override bool DragMove(Vector2 v2MousePosition)
		{
			if (IsCDing)
				return true;
			
			return base.DragMove (v2MousePosition);
		}
		
		public override bool EndDrag(Vector2 v2MousePosition)
		{
			if (IsCDing)
				return true;
			
			if (m_bBeingDragged)
			{
				if (m_eDragEvents[(int)DragEventType.DragEnd] != null)
				{
					m_eDragEvents[(int)DragEventType.DragEnd].Invoke();
				}
				
				m_bBeingDragged = false;
			}
			else if (m_bCanDrag && !Disabled && CanBeUsed && IsMouseRollover(v2MousePosition))
			{
                if (Parent is ButtonGroup)
                {
                    (Parent as ButtonGroup).OnSelectChanged(this);
                }
				else if (m_eEvent != null)
				{
					m_eEvent.Invoke();
				}
				
				return true;
			}
			
			return false;
		}
		#endregion
	}
}
