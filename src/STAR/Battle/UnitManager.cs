/*
 * Holds up to seven battle unit slots and drives the battle and lineup UI from them. Each slot
 * keeps an entity id plus cost, food and portrait id, copied from entity data at the level given
 * in the active save slot's entity config; id 0 marks an empty slot. Load fills the slots from the
 * active slot's unitInBattle list and Save writes all seven ids back. CreateUnit checks money and
 * food, spawns the entity through the main player, starts cooldowns and refreshes the remaining
 * counts shown.
 */
using UnityEngine;
using STAR.Entity;
using STAR.Player;

namespace STAR.Battle
{
	public class UnitManager : Singleton<UnitManager>
	{
		public const int MAX_UNIT_COUNT = 7;
		
		public struct Unit
		{
			public uint uiID;
			public int iCost;
			public int iFood;
			public uint uiPortrait;
		}
		
		private Unit[] m_aUnits = new Unit[MAX_UNIT_COUNT];
		
		public void CreateUnit(int iIndex)
		{
			if (iIndex < 0 || iIndex >= m_aUnits.Length)
			{
				return;
			}
			
			Unit unit = m_aUnits[iIndex];
			
			if (unit.uiID == 0)
			{
				return;
			}
			
			// Spawning is refused silently when the cost exceeds current money, and with a warning
			// when the unit's food need exceeds unused food; CheckFood can also refuse it.
			if (unit.iCost > PlayerManager.Instance.Main.Money)
			{
				return;
			}
			
			if (unit.iFood > PlayerManager.Instance.Main.UnusedFood)
			{
				PhoneUIFunctions.Battle.FoodFullWarning();
				return;
			}

			if (!PlayerManager.Instance.Main.CheckFood(unit.uiID)) return;

			// Only the first matching config entry is spawned; if the id is not listed nothing
			// spawns, but the counts are still refreshed.
			for (int i = 0; i < PlayerManager.Data.ActiveSlot.entityConfig.Count; ++i)
			{
				if (PlayerManager.Data.ActiveSlot.entityConfig[i].id == unit.uiID)
				{
					NPCEntity entity = PlayerManager.Instance.Main.SpawnNPC(unit.uiID, PlayerManager.Data.ActiveSlot.entityConfig[i].level, false, false);

					if (entity != null)
					{					
						entity.Show();

						// Every slot holding the same id gets the spawned entity's SpawnInterval
						// as its cooldown, not only the slot that was pressed.
						for (int j = 0; j < MAX_UNIT_COUNT; ++j)
						{
							if (m_aUnits[j].uiID == PlayerManager.Data.ActiveSlot.entityConfig[i].id)
							{
								PhoneUIFunctions.Battle.SetUnitCooldown(j, entity._data.SpawnInterval, 0);
							}
						}
					}
					break;
				}
			}
			
			SetUnitCountLeft();
		}

		public void SetUnitCountLeft()
		{
			for (int i = 0; i < m_aUnits.Length; ++i)
			{
				if (m_aUnits[i].uiID > 0)
				{
					int iCountLeft = PlayerManager.Instance.Main.GetUnusedInstanceFood(m_aUnits[i].uiID);
					// Counts of 100 or more are not pushed here; SetUnitsToUI pushes every count.
					if (iCountLeft < 100) 
						PhoneUIFunctions.Battle.SetUnit(i, null, m_aUnits[i].iCost, iCountLeft);
				}
			}
		}
		
		public void Clear()
		{
			for (int i = 0; i < m_aUnits.Length; ++i)
			{
				m_aUnits[i].uiID = 0;
				m_aUnits[i].iCost = 0;
				m_aUnits[i].iFood = 0;
				m_aUnits[i].uiPortrait = 0;
			}
		}
		
		public void SetUnit(int iIndex, uint uiID)
		{
			if (iIndex < 0 || iIndex >= m_aUnits.Length)
			{
				return;
			}

			m_aUnits[iIndex].uiID = uiID;
			
			EntityData data = EntityFactory.Instance.FindEntityData(uiID);
			if (data != null)
			{
				int level = 0;
				
				// The last matching config entry wins; with no match the level stays 0, so
				// levelData[0] sets the cost.
				for (int j = 0; j < PlayerManager.Data.ActiveSlot.entityConfig.Count; ++j)
				{
					if (uiID == PlayerManager.Data.ActiveSlot.entityConfig[j].id)
					{
						level = PlayerManager.Data.ActiveSlot.entityConfig[j].level;
					}
				}
				
				m_aUnits[iIndex].iCost = data.levelData[level].BuyPrice;
				m_aUnits[iIndex].iFood = data.RequiredFood;
				m_aUnits[iIndex].uiPortrait = data.ResPortraitID;
			}
			else
			{
				// An id without entity data, including 0, keeps the id but zeroes cost, food and
				// portrait.
				m_aUnits[iIndex].iCost = 0;
				m_aUnits[iIndex].iFood = 0;
				m_aUnits[iIndex].uiPortrait = 0;
			}
		}

		public Unit GetUnit(int iIndex)
		{
			if (iIndex < 0 || iIndex >= m_aUnits.Length)
			{
				// An out-of-range index gives an all-zero unit, indistinguishable from an empty
				// slot.
				return default(Unit);
			}
			return m_aUnits[iIndex];
		}
		
		public int GetUnitCount()
		{
			int iCount = 0;
			for (int i = 0; i < m_aUnits.Length; ++i)
			{
				if (m_aUnits[i].uiID != 0)
				{
					++iCount;
				}
			}
			return iCount;
		}

		public int GetFirstEmptyUnitSlot()
		{
			for (int i = 0; i < MAX_UNIT_COUNT; ++i)
			{
				if (m_aUnits[i].uiID == 0)
				{
					return i;
				}
			}
			// -1 means all seven slots are taken.
			return -1;
		}
		
		public void SetUnitsToUI()
		{
			for (int i = 0; i < MAX_UNIT_COUNT; ++i)
			{
				if (m_aUnits[i].uiID > 0)
				{
					int iCountLeft = PlayerManager.Instance.Main.GetUnusedInstanceFood(m_aUnits[i].uiID);
					PhoneUIFunctions.Battle.SetUnit(i, DataCenter.Instance.FindPortrait(m_aUnits[i].uiPortrait), m_aUnits[i].iCost, iCountLeft);
					PhoneUIFunctions.Battle.SetUnitCooldown(i, 0, 0);
					// A slot shows as creatable only when money covers its cost and its remaining
					// count is above zero.
					PhoneUIFunctions.Battle.SetUnitCreateStatus(i, PlayerManager.Instance.Main.Money >= m_aUnits[i].iCost && iCountLeft > 0);
				}
				else
				{
					PhoneUIFunctions.Battle.HideUnit(i);
				}
			}
		}
		
		public void CheckIfUnitCanBeCreated(int iMoney)
		{
			PhoneUIFunctions.Battle.SetMoney(iMoney);
			for (int i = 0; i < m_aUnits.Length; ++i)
			{
				if (m_aUnits[i].uiID > 0)
				{
					int iCountLeft = PlayerManager.Instance.Main.GetUnusedInstanceFood(m_aUnits[i].uiID);
					PhoneUIFunctions.Battle.SetUnitCreateStatus(i, iMoney >= m_aUnits[i].iCost && iCountLeft > 0);
				}
			}
		}

		public void MoveUnitToBattle(int iFrom, int iTo)
		{
			// iFrom indexes the active slot's entity config, not m_aUnits; iTo is a battle slot
			// and must be below EnabledUnitSlotNumber.
			uint uiID = PlayerManager.Data.ActiveSlot.entityConfig[iFrom].id;
			EntityData data = EntityFactory.Instance.FindEntityData(uiID);
			Texture2D[] aPortrait = DataCenter.Instance.FindPortrait(data.ResPortraitID);
			
			if (iTo >= PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber)
			{
				return;
			}
			
			// A unit already in any battle slot is not added again, which keeps ids unique across
			// slots filled this way.
			for (int i = 0; i < m_aUnits.Length; ++i)
			{
				if (uiID == m_aUnits[i].uiID)
				{
					return;
				}
			}
			
			if (aPortrait != null && aPortrait.Length > 0)
				PhoneUIFunctions.Lineup.SetUnitInBattle(iTo, aPortrait[0]);
			SetUnit(iTo, uiID);
		}
		
		public void ExchangeUnitsInBattle(int iFrom, int iTo)
		{
			if (iFrom < 0 || iTo < 0 || iFrom >= m_aUnits.Length || iTo >= m_aUnits.Length)
			{
				return;
			}

			if (iTo >= PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber)
			{
				return;
			}
			
			// Both indices name battle slots and whole Unit structs are swapped; only the
			// destination has to be an enabled slot.
			Unit unit = m_aUnits[iTo];
			m_aUnits[iTo] = m_aUnits[iFrom];
			m_aUnits[iFrom] = unit;
			
			if (m_aUnits[iFrom].uiID > 0)
			{
				Texture2D[] aPortrait = DataCenter.Instance.FindPortrait(m_aUnits[iFrom].uiPortrait);
				if (aPortrait.Length > 0)
					PhoneUIFunctions.Lineup.SetUnitInBattle(iFrom, aPortrait[0]);
			}
			else
			{
				PhoneUIFunctions.Lineup.SetUnitInBattle(iFrom, null);
			}
			
			if (m_aUnits[iTo].uiID > 0)
			{
				Texture2D[] aPortrait = DataCenter.Instance.FindPortrait(m_aUnits[iTo].uiPortrait);
				if (aPortrait.Length > 0)
					PhoneUIFunctions.Lineup.SetUnitInBattle(iTo, aPortrait[0]);
			}
			else
			{
				PhoneUIFunctions.Lineup.SetUnitInBattle(iTo, null);
			}
		}
		
		public void Load()
		{
			for (int i = 0; i < MAX_UNIT_COUNT; ++i)
			{
				// Every slot is reset first, so slots beyond the saved list's length end up empty.
				SetUnit(i, 0);
			}

			for (int i = 0; i < PlayerManager.Data.ActiveSlot.unitInBattle.Count; ++i)
			{
				// Entries past the seventh are ignored by SetUnit's range check.
				uint uiID = PlayerManager.Data.ActiveSlot.unitInBattle[i];
				EntityData data = EntityFactory.Instance.FindEntityData(uiID);
				if (data != null)
				{
					SetUnit(i, uiID);
				}
				else
				{
					SetUnit(i, uiID);
				}
			}
		}
		
		public void Save()
		{
			PlayerManager.Data.ActiveSlot.unitInBattle.Clear();
			// All seven slots are written, empty ones as 0, so the saved list keeps slot positions
			// for Load.
			for (int i = 0; i < MAX_UNIT_COUNT; ++i)
			{
				PlayerManager.Data.ActiveSlot.unitInBattle.Add(m_aUnits[i].uiID);
			}
			PlayerManager.Save();
		}
	}
}
