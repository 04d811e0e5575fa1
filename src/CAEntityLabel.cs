/*
 * Shows a floating HP bar over an entity and, for NPCs, a minimap marker. Start creates both
 * through the battle UI and subscribes to entity events. Damage and heal events refresh the bar
 * and restart an 8-second visibility window. _UpdateLabel counts that window down while keeping
 * the bar on screen and the marker in step. Falling removes the bar and stops the loop, and
 * destruction removes the marker and this component.
 */
using STAR.Entity;
using UI;
using UnityEngine;

public class CAEntityLabel : MonoBehaviour
{
	private const float _fade_time = 8f;

	public Vector3 height;

	public Entity who;

	public MeasuringBar UI_HP;

	public UI.Texture UI_iMap;

	private float _fade_tick;

	private void Start()
	{
		if (who.Owner == null)
		{
			Object.Destroy(this);
			return;
		}
		// Bar width grows with the fourth root of max HP: an HPFull of 10000 gives a root of 10,
		// so a width of 100.
		UI_HP = PhoneUIFunctions.Battle.NewUnitHP(who.ID, who.Owner._ForceID, Vector2.zero, (int)Mathf.Sqrt(Mathf.Sqrt(who._property.HPFull)) * 10);
		if (UI_HP != null)
		{
			UI_HP.Progress = who._property.HP / who._property.HPFull;
			UI_HP.Visible = false;
			StartCoroutine(_UpdateLabel());
		}
		height = new Vector3(0f, who.modelHeight * who._property.Scale, 0f);
		if ((who.EntityTypeFlags & EEntityTypeFlags.NPC) != 0)
		{
			UI_iMap = PhoneUIFunctions.Battle.NewMinimapUnit(who.ID, who.Owner._ForceID, 0f);
			// The marker's x is MinimapPosition times the parent width, so 0.5 on a 200-wide
			// parent gives 100.
			UI_iMap.LocalPosition.x = who.MinimapPosition * UI_iMap.Parent.Size.x;
			UI_iMap.Align();
		}
		who.AddListener(EntityEventType.DAMAGE_RECEIVED, OnDamageReceived);
		who.AddListener(EntityEventType.HEAL_RECEIVED, OnDamageReceived);
		who.AddListener(EntityEventType.FALLEN, OnEntityFallen);
		who.AddListener(EntityEventType.DESTROY, OnEntityDestroy);
	}

	private System.Collections.IEnumerator _UpdateLabel()
	{
		WaitForFixedUpdate step = new WaitForFixedUpdate();
		WaitForSeconds longStep = new WaitForSeconds(0.6f);
		WaitForSeconds shortStep = new WaitForSeconds(0.3f);
		yield return longStep;
		while (true)
		{
			if (UI_HP == null)
			{
				yield break;
			}
			if (UI_iMap != null)
			{
				UI_iMap.LocalPosition.x = who.MinimapPosition * UI_iMap.Parent.Size.x;
				UI_iMap.Align();
			}
			// While HP is within 1 of full or the entity is nearly transparent, the bar stays
			// hidden and the loop polls every 0.6 s. Once the 8 s window has lapsed, it polls
			// every 0.3 s instead.
			if (who._property.HP + 1f >= who._property.HPFull || who.GetAlpha() <= 0.05f)
			{
				UI_HP.Visible = false;
				yield return longStep;
				continue;
			}
			if (_fade_tick < 0f)
			{
				UI_HP.Visible = false;
				yield return shortStep;
				continue;
			}
			Vector3 pos = Camera.main.WorldToScreenPoint(base.transform.position + height);
			if (pos.x > 0f && pos.x < Screen.width)
			{
				UI_HP.Visible = true;
				UI_HP.LocalPosition = new Vector2(pos.x - UI_HP.Size.x / 2f, (float)Screen.height - pos.y);
				UI_HP.Align();
			}
			else
			{
				UI_HP.Visible = false;
			}
			// The window loses one fixed step per loop pass, so at a 0.02 s step the 8 s last
			// about 400 passes.
			_fade_tick -= Time.fixedDeltaTime;
			yield return step;
		}
	}

	private void OnDamageReceived(EntityBase sender, EntityEventArgs args)
	{
		if (UI_HP != null)
		{
			_fade_tick = 8f;
			UI_HP.Progress = who._property.HP / who._property.HPFull;
			PhoneUIFunctions.Battle.UnitBeAttacked(sender.ID);
		}
	}

	private void OnEntityFallen(EntityBase sender, EntityEventArgs args)
	{
		if (UI_HP != null)
		{
			UI_HP.Parent.RemoveChild((Frame)UI_HP);
			UI_HP = null;
			StopAllCoroutines();
		}
	}

	private void OnEntityDestroy(EntityBase sender, EntityEventArgs args)
	{
		PhoneUIFunctions.Battle.RemoveMinimapUnit(who.ID);
		Object.Destroy(this);
	}
}
