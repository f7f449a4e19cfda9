/*
 * Singleton that holds the game's water, electricity, sustainability and cash. Water refills one
 * unit at a time whenever an internal Notificator fires; the Notificator is advanced by Update,
 * and water never exceeds MAX_WATER. Electricity can be reserved per object and returned later
 * through a dictionary of allocations. GetProductQuality turns an average sustainability into a
 * bonus on a product's base quality.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Common;

namespace Game
{
    public class ResourceController : IUpdateable
    {
        public const int MAX_WATER = 1000;
        public const int MAX_ELECTRICITY = 1000;
        public const int MAX_SUSTAINABILITY = 2000;

        /// <summary>
        /// Water and sustainability start full, cash starts at 1000 and electricity at 0.
        /// </summary>
        private int currentWater = MAX_WATER;
        private int currentElectricity;
        private int sustainability = MAX_SUSTAINABILITY;
        private int cash = 1000;
        private int WATER_UNIT = 1;
        private TimeSpan waterUnitRespawnTime = new TimeSpan(0, 0, 0, 0, 200);
        private Notificator timeToRespawnWater;

        #region Public interface
        public int Electricity
        {
            get { return currentElectricity; }
            set { currentElectricity=value; }
        }


        public int Cash
        {
            get { return cash; }
            set
            {
                cash = value;
            }
        }

        public int Sustainability
        {
            get { return sustainability; }
            set
            {
                sustainability = value;
            }
        }

        public TimeSpan WaterUnitRespawnTime
        {
            get { return waterUnitRespawnTime; }
            set
            {
                waterUnitRespawnTime = value;
                // A negative interval is replaced by 20 ms, and every assignment replaces the
                // notificator with a new, enabled one using the new interval.
                if (waterUnitRespawnTime.TotalMilliseconds < 0)
                {
                    waterUnitRespawnTime = new TimeSpan(0, 0, 0, 0, 20); //minimum
                }
                timeToRespawnWater = new Notificator(waterUnitRespawnTime, RespawnWater, null);
                timeToRespawnWater.Enabled = true;
            }
        }

        public int WaterLevel
        {
            get { return currentWater; }
        }

        #endregion


        #region Singleton members

        private ResourceController()
        {
            energyAllocation = new Dictionary<Object, int>();
            // Until WaterUnitRespawnTime is set, water refills every 700 ms, one WATER_UNIT at a
            // time; refilling an empty tank this way takes 700 seconds.
            timeToRespawnWater = new Notificator(new TimeSpan(0, 0, 0, 0, 700), RespawnWater, null);
            timeToRespawnWater.Enabled = true;
        }

        private void RespawnWater(object sender, EventArgs args)
        {
            // The result is capped, so at 1000 another unit leaves the water at 1000.
            if (currentWater + WATER_UNIT > MAX_WATER)
            {
                currentWater = MAX_WATER;
                return;
            }
            else
            {
                currentWater += WATER_UNIT;
            }
        }

        private static ResourceController instance;

        public static ResourceController Instance
        {
            get
            {
                // The instance is created on first access.
                if (instance == null)
                {
                    instance = new ResourceController();
                }
                return instance;
            }
        }
        #endregion

        public void IncreaseCash(int value)
        {
            cash += value;
        }

        public void DecreaseCash(int value)
        {
            // There is no lower bound, so cash can go below zero.
            cash -= value;
        }

        public void IncreaseWater(int value)
        {
        }

        public bool DecreaseWater(int value)
        {
            // Water is taken only when there is enough; otherwise nothing is subtracted and false
            // is returned, so callers can refuse the action.
            if (currentWater >= value)
            {
                currentWater -= value;
                return true;
            }
            else
            {
                if (currentWater <= 0)
                {
                    currentWater = 0;
                }
                return false;
            }
        }

        #region IGameObject Members

        public bool Enabled
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        #endregion

        #region IUpdateable Members

        public void Update(GameTime gameTime)
        {
            // This call drives the water refill; water comes back only while Update is called.
            timeToRespawnWater.Update(gameTime);
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion

        internal void DecreaseSustainability(int value)
        {
        }

        /// <summary>
        /// Method allows to connect energy with the object in some cost time. To make release of the resource the Object 
        /// must do ReleaseElectricity. 
        /// </summary>
        internal void AllocateElectricity(Object sender, int amount)
        {
            // Dictionary.Add throws ArgumentException if the same sender allocates twice before
            // releasing. The amount is subtracted with no lower bound, so electricity can go
            // negative.
            energyAllocation.Add(sender, amount);
            Electricity -= amount;
        }

        internal void ReleaseElectricity(object sender)
        {
            // The indexer throws KeyNotFoundException for a sender with no allocation. Otherwise
            // the recorded amount is added back and the entry removed, so the sender can allocate
            // again.
            int ene = energyAllocation[sender];
            Electricity += ene;
            energyAllocation.Remove(sender);
        }
       
        /// <summary>
        /// Dictionary for objects which are tied with fixed demand for electricity.
        /// </summary>
        private Dictionary<Object, int> energyAllocation;

        /// <summary>
        /// Shifts base quality by -2..+2 in fifths of MAX_SUSTAINABILITY (400 each), clamped
        /// between TOXIC and EXCELENT. An average of 1300 falls in the fourth fifth, so +1.
        /// </summary>
        public Constants.Quality GetProductQuality(double AvgSustainability, Constants.Quality BaseProductQuality)
        {
            int bonusSustainability = 0;
            double STEP = ((double)MAX_SUSTAINABILITY)/5;
            
            // Bounds are inclusive: exactly 400 gives -2 and exactly 2000 gives +2. Any value
            // above 2000 matches no branch and keeps a bonus of 0.
            if (AvgSustainability <= STEP)
                bonusSustainability = -2;
            else if ((AvgSustainability <= 2 * STEP))
                bonusSustainability = -1;
            else if ((AvgSustainability <= 3 * STEP))
                bonusSustainability = 0;
            else if ((AvgSustainability <= 4 * STEP))
                bonusSustainability = 1;
            else if ((AvgSustainability <= 5 * STEP))
                bonusSustainability = 2;

            // The enum is treated as ordered integers from TOXIC to EXCELENT, and the sum is
            // clamped into that range.
            int prod_n = (int)BaseProductQuality + bonusSustainability;
            
            if (prod_n > (int)Constants.Quality.EXCELENT)
                prod_n = (int)Constants.Quality.EXCELENT;

            if (prod_n < (int)Constants.Quality.TOXIC)
                prod_n = (int)Constants.Quality.TOXIC;

            return (Constants.Quality)prod_n;
        }
    }
}
