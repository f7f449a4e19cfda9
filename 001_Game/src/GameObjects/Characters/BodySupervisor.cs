/*
 * Lazily created single registry that owns every animal and updates, draws and queries them, while
 * also counting sick and healthy bunnies and a headcount. Additions and removals are queued and
 * applied only at the end of Update, after each animal has updated, so the main list is never
 * changed while it is being iterated. Animals also leave the list when their Remove flag is set.
 * The counters are kept by separate calls: AddCharacter does not increment them, while
 * RemoveAnimal decrements them.
 */
using System;
using System.Collections.Generic;
using Common;
using Microsoft.Xna.Framework;

namespace Game.GameObjects.Characters {
    internal class BodySupervisor: IGameObject {
        private static BodySupervisor _instance = null;

        private List<BaseAnimal> _animals;
        private List<BaseAnimal> _animalsToAdd;
        private List<BaseAnimal> _animalsToRemove;
        /// <summary>
        /// Raised only by IncHeadCount and never lowered here, so it is not the live animal count.
        /// </summary>
        private int _headcount;

        private int _numSickRabbits;
        private int _numHealthyRabbits;

        /// <summary>
        /// Animals that are neither SickBunny nor Healthybunny leave both counters unchanged.
        /// </summary>
        public void IncNumBunnies(BaseAnimal bunny)
        {
            if (bunny is SickBunny)
            {
                _numSickRabbits++;
            }
            else if (bunny is Healthybunny)
            {
                _numHealthyRabbits++;
            }
        }

        public void DecNumBunnies(BaseAnimal bunny)
        {
            if (bunny is SickBunny)
            {
                _numSickRabbits--;
            }
            else if (bunny is Healthybunny)
            {
                _numHealthyRabbits--;
            }
        }

        public void IncHeadCount()
        {
            _headcount++;
        }

        public int HeadCount
        {
            get { return _headcount; }
        }

        public int NumSickRabbits
        {
            get { return _numSickRabbits; }
        }

        public int NumHealthyRabbits
        {
            get { return _numHealthyRabbits; }
        }

        public List<BaseAnimal> Animals {
            get { 
                // Returns a copy, so callers can iterate it while animals are queued, added or
                // removed.
                return new List<BaseAnimal>(_animals);
            }
        }

        public static BodySupervisor Instance
        {
            get {
                if (_instance == null) _instance = new BodySupervisor();
                return _instance;
            }
            
        }

        private BodySupervisor() {
            _animals = new List<BaseAnimal>();
            _animalsToAdd = new List<BaseAnimal>();
            _animalsToRemove = new List<BaseAnimal>();
        }

        public void AddCharacter(BaseAnimal animal) {
            _animalsToAdd.Add(animal);
        }

        /// <summary>
        /// The counters drop at once, but the animal stays in the list until the end of the current
        /// Update, or of the next one if this is called outside Update.
        /// </summary>
        public void RemoveAnimal(BaseAnimal animal) {
            _animalsToRemove.Add(animal);
            Instance.DecNumBunnies(animal);

            if (animal.Partner != null) {
                // Lets the partner react, passing the supervisor as sender and null arguments.
                animal.Partner.OnTargetDisapears(this, null);
            }
        }

        public void Update(GameTime t) {

            foreach (var animal in _animals) {
                animal.Update(t);
            }

            // Runs before pending additions are merged, so a newly added animal is first checked
            // for Remove on the following frame.
            RemoveBodies();
            
            foreach(var animal in _animalsToAdd){
                this._animals.Add(animal);
            }
            _animalsToAdd.Clear();

            // Applied after additions, so an animal added and removed in the same frame ends up
            // absent.
            foreach (var animal in _animalsToRemove)
            {
                this._animals.Remove(animal);
            }
            _animalsToRemove.Clear();
        }

        public void Draw(GameTime t)
        {
            foreach (var animal in _animals){
                animal.Draw(t);
            }
        }

        public IBody HealthRabitWithinRange(IBody body, float radius) {
            foreach (var animal in _animals) {
                // Returns the first match in list order: a Healthybunny other than body that is
                // SexuallyAvailable and strictly closer than radius in 2D. Returns null if there
                // is none.
                if ((animal.WorldPosition2D - body.WorldPosition2D).Length() < radius && animal != body && animal is Healthybunny && animal.SexuallyAvailable) return animal;
            }
            return null;
        }

        private void RemoveBodies() {
            _animals.RemoveAll(new Predicate<BaseAnimal>(RemoveBodyPredicate));
        }

        private bool RemoveBodyPredicate(BaseAnimal animal) {
            return animal.Remove;
        }

        public bool Enabled {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public int UpdateOrder {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        public void BeforeDrawEffects(GameTime time) {

            foreach (var animal in _animals) {
                animal.BeforeDrawEffects(time);
            }

        }

        public void AfterDrawEffects(GameTime time) {

            foreach (var animal in _animals)
            {
                animal.AfterDrawEffects(time);
            }
            

        }

        public int DrawOrder {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> VisibleChanged;
    }
}
