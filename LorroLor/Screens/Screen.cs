/*
 * Base class for game screens. _BaseUpdate adds elapsed time to the active-time counters only
 * while the screen is focused, then runs Update. SwitchIn and SwitchOut set the focus and call
 * their hooks. Disappear resets the time since switch and, by default, stops rumble on all four
 * controllers.
 */
namespace LorroLor.Screens
{
    public abstract class Screen
    {
        /// <summary>
        /// Only ever added to, so it totals every focused frame since the screen was created.
        /// </summary>
        private float _activeTime;
        public abstract void Update();

        public abstract void Draw();

        protected float activeTime
        {
            get { return _activeTime; }
        }

        /// <summary>
        /// Only Disappear resets this; SwitchIn and SwitchOut leave it unchanged.
        /// </summary>
        private float _activeTimeSinceSwitch;
        protected float activeTimeSinceSwitch
        {
            get { return _activeTimeSinceSwitch; }
        }

        private bool focused = false;

        public virtual void OnSwitchIn()
        {
        }

        public virtual void OnSwitchOut()
        {
        }

        public virtual void OnDisappear()
        {
            // Rumble is zeroed for indices 0 to 3, whichever controllers are connected.
            for (int i = 0; i < 4; i++)
            {
                Globals.controls.Rumble(i, 0.0f, 0.0f);
            }
        }

        public virtual void LoadContent()
        {
        }

        public void _BaseUpdate()
        {
            if (focused)
            {
                _activeTime += Globals.time.elapsed;
                _activeTimeSinceSwitch += Globals.time.elapsed;
            }
            Update();
        }

        public virtual void HandlePauseMenuItem(string item)
        {
        }

        public void SwitchIn()
        {
            focused = true;
            OnSwitchIn();
        }

        public void SwitchOut()
        {
            focused = false;
            OnSwitchOut();
        }

        // Called when the screen disappears
        public void Disappear()
        {
            _activeTimeSinceSwitch = 0f;
            OnDisappear();
        }
    }
}
