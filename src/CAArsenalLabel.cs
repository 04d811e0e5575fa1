/*
 * Keeps the battle UI's arsenal touch area following this entity on screen. Start gives the
 * entity's muzzle to the battle UI and takes the label back, and FixedUpdate then repositions the
 * label each physics step, hiding it when the entity is off-screen horizontally.
 */
using STAR.Entity;
using UI;
using UnityEngine;

public class CAArsenalLabel : MonoBehaviour
{
	public Entity who;

	public Label UI_Arsenal;

	private void Start()
	{
		// An entity with no owner gets no arsenal label, and only this component is removed.
		if (who.Owner == null)
		{
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			PhoneUIFunctions.Battle.Arsenal = (who as ArsenalEntity).FindMuzzle();
			UI_Arsenal = PhoneUIFunctions.Battle.GetArsenalTouchArea();
		}
	}

	private void FixedUpdate()
	{
		Vector3 vector = Camera.main.WorldToScreenPoint(base.transform.position);
		if (UI_Arsenal != null)
		{
			if (vector.x > 0f && vector.x < (float)Screen.width)
			{
				UI_Arsenal.Visible = true;
				UI_Arsenal.LocalPosition = new Vector2(vector.x - UI_Arsenal.Size.x / 2f - UI_Arsenal.Size.x, (float)Screen.height - vector.y - UI_Arsenal.Size.y + 50f);
				UI_Arsenal.Align();
			}
			else
			{
				UI_Arsenal.Visible = false;
			}
		}
	}
}
