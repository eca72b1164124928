/*
 * Records simulation events as rows of string cells for a spreadsheet-style log. Each event calls
 * FillValues in its constructor, which copies the current event number, enemy distance, research
 * level, enemies killed and game time from the managers. GetExcelRows returns those five shared
 * columns first, and each subclass adds its own values after them in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Simulation
{
    public class EventBase
    {
        public int EventNumber;
        public int Distance;
        public int ResearchLevel;
        public int EnemyNumber;
        public double Time;

        /// <summary>
        /// Fills nothing, so every subclass constructor calls FillValues itself; without that call
        /// the shared columns stay zero.
        /// </summary>
        public EventBase()
        {        }

        /// <summary>
        /// Reads the manager state at the moment the event is built, so a row shows the game as it
        /// was then, not when it is written.
        /// </summary>
        protected void FillValues()
        {
            EventNumber = Singleton<SimulationManager>.Instance.EventNumber;
            Distance = Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel;
            ResearchLevel = Singleton<ResearchHandler>.Instance.ResearchLevel;
            EnemyNumber = Singleton<SimulationManager>.Instance.EnemiesKilled;
            Time = Singleton<SimulationManager>.Instance.GameTime;
        }

        public virtual List<string> GetExcelRows()
        {
            // Fixed column order: event number, distance, research level, enemies killed, game
            // time. The doubles are formatted with the current culture's default ToString.
            return new List<string>() { EventNumber.ToString(), Distance.ToString(), ResearchLevel.ToString(), EnemyNumber.ToString(), Time.ToString() };
        }
    }

    public class EnemyKilledEvent: EventBase
    {
        public double KillTime;
        public double Reward;
        public EnemyKilledEvent(double killTime, double reward)
        {
            FillValues();
            KillTime = killTime;
            Reward = reward;
        }

        public override List<string> GetExcelRows()
        {
            // The subclass columns follow the five shared base columns: kill time, then reward.
            List<string> ret = base.GetExcelRows();
            ret.Add(KillTime.ToString());
            ret.Add(Reward.ToString());
            return ret;
        }
    }


    public class MainShipLeveledEvent : EventBase
    {
        public int NewLevel;
        public double Cost;
        public MainShipLeveledEvent(int level, double cost)
        {
            FillValues();
            NewLevel = level;
            Cost = cost;
        }

        public override List<string> GetExcelRows()
        {
            // New level comes before cost here, while ShipLeveledEvent writes cost before level.
            List<string> ret = base.GetExcelRows();
            ret.Add(NewLevel.ToString());
            ret.Add(Cost.ToString());
            return ret;
        }
    }

    public class ShipUnlockedEvent : EventBase
    {
        public int ShipIndex;
        public double Cost;
        public ShipUnlockedEvent(int index, double cost)
        {
            FillValues();
            ShipIndex = index;
            Cost = cost;
        }

        public override List<string> GetExcelRows()
        {
            List<string> ret = base.GetExcelRows();
            ret.Add(ShipIndex.ToString());
            ret.Add(Cost.ToString());
            return ret;
        }
    }

    public class ShipLeveledEvent : EventBase
    {
        public int ShipIndex;
        public double Cost;
        public int NewLevel;
        public ShipLeveledEvent(int index, double cost, int level)
        {
            FillValues();
            ShipIndex = index;
            Cost = cost;
            NewLevel = level;
        }

        public override List<string> GetExcelRows()
        {
            // Three extra columns after the base five: ship index, cost, new level.
            List<string> ret = base.GetExcelRows();
            ret.Add(ShipIndex.ToString());
            ret.Add(Cost.ToString());
            ret.Add(NewLevel.ToString());
            return ret;
        }
    }

    public class AbilityUnlockedEvent : EventBase
    {
        public int AbilityID;
        public double Cost;
        public AbilityUnlockedEvent(int id, double cost)
        {
            FillValues();
            AbilityID = id;
            Cost = cost;
        }

        public override List<string> GetExcelRows()
        {
            List<string> ret = base.GetExcelRows();
            ret.Add(AbilityID.ToString());
            ret.Add(Cost.ToString());
            return ret;
        }
    }

    public class AbilityLeveledEvent : EventBase 
    {
        public int AbilityID;
        public double Cost;
        public int NewLevel;
        public AbilityLeveledEvent(int id, double cost, int level)
        {
            FillValues();
            AbilityID = id;
            Cost = cost;
            NewLevel = level;
        }

        public override List<string> GetExcelRows()
        {
            // Same column layout as ShipLeveledEvent, with the ability ID in place of the ship
            // index.
            List<string> ret = base.GetExcelRows();
            ret.Add(AbilityID.ToString());
            ret.Add(Cost.ToString());
            ret.Add(NewLevel.ToString());
            return ret;
        }
    }

    public class GoldWalletEvent : EventBase
    {
        public double CurrentAmount;
        public double Cost;

        public GoldWalletEvent(double current, double cost)
        {
            FillValues();
            CurrentAmount = current;
            Cost = cost;
        }

        public override List<string> GetExcelRows()
        {
            // Records the wallet amount next to the cost being spent.
            List<string> ret = base.GetExcelRows();
            ret.Add(CurrentAmount.ToString());
            ret.Add(Cost.ToString());
            return ret;
        }
    }

    public class ResearchPerformedEvent : EventBase
    {
        public int NewResearchLevel;
        public double DataGain;

        public ResearchPerformedEvent(int newLevel, double data)
        {
            FillValues();
            NewResearchLevel = newLevel;
            DataGain = data;
        }

        public override List<string> GetExcelRows()
        {
            List<string> ret = base.GetExcelRows();
            ret.Add(NewResearchLevel.ToString());
            ret.Add(DataGain.ToString());
            return ret;
        }
    }

    public class TechUnlockedEvent : EventBase
    {
        public string TechID;
        public double DataCost;
        public TechUnlockedEvent(TechnologyType type, double cost)
        {
            FillValues();
            // Stores the enum member name, so the log shows the technology by name, not by its
            // number.
            TechID = type.ToString();
            DataCost = cost;
        }

        public override List<string> GetExcelRows()
        {
            List<string> ret = base.GetExcelRows();
            ret.Add(TechID.ToString());
            ret.Add(DataCost.ToString());
            return ret;
        }
    }

    public class TechLeveledEvent : EventBase
    {
        public string TechID;
        public double DataCost;
        public int NewLevel;

        public TechLeveledEvent(TechnologyType type, double cost, int newLevel)
        {
            FillValues();
            TechID = type.ToString();
            DataCost = cost;
            NewLevel = newLevel;
        }

        public override List<string> GetExcelRows()
        {
            // Same column layout as AbilityLeveledEvent, with the technology name and data cost in
            // place of the ID and gold cost.
            List<string> ret = base.GetExcelRows();
            ret.Add(TechID.ToString());
            ret.Add(DataCost.ToString());
            ret.Add(NewLevel.ToString());
            return ret;
        }
    }
}
