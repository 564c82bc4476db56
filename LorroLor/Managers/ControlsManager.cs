/*
 * Turns keyboard, mouse and four emulated gamepads into one per-frame input service, and runs a
 * global pause menu on top of it. Update polls the pads, keyboard and mouse, keeping the previous
 * frame's readings so that press and release edges come from comparing the two frames. It then
 * records each pad's press history and held times, and drives the pause menu last. Pads are
 * addressed three ways: by PlayerIndex, by active-player slot (0–3, filled with SetActivePlayer
 * and mapped to a PlayerIndex), or across all four pads at once. Keyboard keys stand in for pad
 * buttons through per-pad emulation definitions chosen by gamepadEmulationMode. LoadAudio must run
 * before the first pause toggle, because toggling plays its sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace LorroLor.Managers
{
    public class ControlsManager : GameComponent
    {

        /// <summary>
        /// Authoritative pause flag. GlobalMenuHook copies it into Globals.pauseMenuActive at the
        /// start of every frame, and TogglePause computes it back from that copy.
        /// </summary>
        private bool paused = false;
        /// <summary>
        /// Slot-to-pad table: activePlayers[slot] is the PlayerIndex for that slot. An entry is
        /// only meaningful while the matching activePlayerSet flag is true.
        /// </summary>
        private PlayerIndex[] activePlayers;
        private bool[] activePlayerSet;

        private VirtualGamePadState[] gamePadStates;
        private VirtualGamePadState[] oldGamePadStates;
        /// <summary>
        /// Per-pad history of press edges in order, capped at 100 entries. GetButtonsPressed drains
        /// it.
        /// </summary>
        private List<Buttons>[] buttonLists;
        /// <summary>
        /// Emulation definition currently applied to each pad, indexed by PlayerIndex.
        /// SetGamepadEmulationMode and DefineEmulationControls replace entries here.
        /// </summary>
        private GamepadEmulationControlsDefinition[] controlsDefinitions;
        private bool globalMenuHookActive = true;
        /// <summary>
        /// Setting this to false stops Start from opening the pause menu. A menu that is already
        /// open keeps running, because the flag is only checked in the unpaused branch of
        /// GlobalMenuHook.
        /// </summary>
        public  bool SwitchGlobalMenuHook { get { return globalMenuHookActive; } set { globalMenuHookActive = value; } }

        private KeyboardState keyboardState;
        private KeyboardState oldKeyboardState;
        public bool AltEnterTogglesFullscreen = true;
        private List<Keys> keysPressed;
        private List<Keys> keysReleased;

        private MouseState mouseState;
        private MouseState oldMouseState;
        private Vector2 mousedxy;

        private Dictionary<string, List<GMItem>> gmItems;
        /// <summary>
        /// Indexes gmItems by curMenuItemSet. A set must be registered under that name with
        /// AddMenuItems or SetCustomMenuItems before the menu reads it, or the dictionary indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public List<GMItem> GMItems { get { return gmItems[curMenuItemSet]; } }
        public string curMenuItemSet = "";
        public int selectedPMItem = 0;
        /// <summary>
        /// The pad that opened the pause menu. Only this pad navigates, selects or resumes while
        /// paused.
        /// </summary>
        private PlayerIndex pauseController;

        private GamepadEmulationMode emulationMode;
        public GamepadEmulationMode gamepadEmulationMode { get { return emulationMode; } set { SetGamepadEmulationMode(value); } }

        /// <summary>
        /// Seconds each key has been held, accumulated from Globals.time.elapsed. A key that has
        /// never been pressed has no entry and reads as 0.
        /// </summary>
        private Dictionary<Keys, float> keyHeldTime;
        private List<Dictionary<Buttons, float>> buttonHeldTime;

        private GamepadEmulationControlsDefinition singlePlayerControlsDefinition;

        private GamepadEmulationControlsDefinition player1Def;
        private GamepadEmulationControlsDefinition player2Def;
        private GamepadEmulationControlsDefinition player3Def;
        private GamepadEmulationControlsDefinition player4Def;

        /// <summary>
        /// Per-pad switch. When it is false, UpdateGamePadStates passes it to the pad state and
        /// UpdateButtonLists skips that pad entirely.
        /// </summary>
        private bool[] inputActive;

        // Sounds
        private SoundEffect pauseSFX;
        private SoundEffect unpauseSFX;

        private SoundEffectInstance pauseSound;
        private SoundEffectInstance unpauseSound;



        //  PROPERTIES

        public Vector2 mouseMovement { get { return mousedxy; } }
        /// <summary>
        /// Scales the normalised position to the game's fixed screen size. For example, with a
        /// 1280x720 window, a cursor at (640,360) normalises to (0.5,0.5), which becomes (960,540)
        /// on a 1920x1080 screen.
        /// </summary>
        public Vector2 mousePosition { get { return mousePositionNormalised * new Vector2(Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT); } }
        /// <summary>
        /// Divides the raw cursor pixels by the window's client size, so the result is 0–1 inside
        /// the window regardless of its actual size.
        /// </summary>
        public Vector2 mousePositionNormalised { get { return new Vector2((float)mouseState.X / Globals.game.Window.ClientBounds.Width, (float)mouseState.Y / Globals.game.Window.ClientBounds.Height); } }

        public ControlsManager(Game game) : base(game)
        {
            // Initialize control emulation states
            gamePadStates = new VirtualGamePadState[4];
            // All four pads get slots whether or not they are connected, so every PlayerIndex from
            // One to Four can index these arrays directly.
            oldGamePadStates = new VirtualGamePadState[4];
            // Initialize button lists (records presses of buttons, useful for cheat codes or mapping customization)
            buttonLists = new List<Buttons>[4];
            inputActive = new bool[4];
            // Keyboard lists
            keysPressed = new List<Keys>();
            keysReleased = new List<Keys>();
            controlsDefinitions = new GamepadEmulationControlsDefinition[4];

            keyHeldTime = new Dictionary<Keys, float>();
            buttonHeldTime = new List<Dictionary<Buttons, float>>();

            activePlayers = new PlayerIndex[4];
            activePlayerSet = new bool[4];

            for (int i = 0; i < 4; i++)
            {

                controlsDefinitions[i] = new GamepadEmulationControlsDefinition();



                // Each pad starts bound to an empty definition, so no key drives any pad until
                // gamepadEmulationMode is set or a definition is supplied.
                gamePadStates[i].SetEmulationControlsDefinition(controlsDefinitions[i]);
                oldGamePadStates[i].SetEmulationControlsDefinition(controlsDefinitions[i]);

                buttonLists[i] = new List<Buttons>();

                inputActive[i] = true;

                buttonHeldTime.Add(new Dictionary<Buttons, float>());
                
                // Slot i starts holding PlayerIndex i, but activePlayerSet stays false, so the
                // int-based queries treat every slot as empty until SetActivePlayer fills it.
                activePlayers[i] = (PlayerIndex)i;

                activePlayerSet[i] = false;

            }


            gmItems = new Dictionary<string, List<GMItem>>();


            // Only builds the preset definitions. They reach the pads when gamepadEmulationMode is
            // assigned, which calls SetGamepadEmulationMode.
            DefineDefaultEmulationControls();
        }
        /// <summary>
        /// Wraps the caller's items with fixed entries and replaces any set of the same name. For
        /// example, AddMenuItems("x", a, b) yields Resume, a, b, Return to Main Menu, Exit Game,
        /// which is five items with Resume at index 0, where TogglePause parks the selection.
        /// </summary>
        public void AddMenuItems(string setName, params GMItem[] items)
        {

            gmItems[setName] = new List<GMItem>();
            gmItems[setName].Add(new GMItem("Resume"));
            gmItems[setName].AddRange(items);
            gmItems[setName].Add(new GMItem("Return to Main Menu"));
            gmItems[setName].Add(new GMItem("Exit Game"));

        }
        /// <summary>
        /// Uses the items exactly as given, with no Resume or exit entries added, and replaces any
        /// existing set of that name.
        /// </summary>
        public void SetCustomMenuItems(string setName, params GMItem[] items)
        {
            gmItems[setName] = new List<GMItem>();
            gmItems[setName].AddRange(items);
        }

        public void ReturnToMainMenu()
        {
            Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
        }

        /// <summary>
        /// Builds one single-player preset on the arrows, letter keys, Enter and Space, plus four
        /// multiplayer presets. No key appears in two of the multiplayer presets, and none of them
        /// maps Back.
        /// </summary>
        private void DefineDefaultEmulationControls()
        {
            // Single Player
            singlePlayerControlsDefinition = new GamepadEmulationControlsDefinition();
            singlePlayerControlsDefinition.mapping[Buttons.LeftThumbstickUp] = Keys.Up;
            singlePlayerControlsDefinition.mapping[Buttons.LeftThumbstickDown] = Keys.Down;
            singlePlayerControlsDefinition.mapping[Buttons.LeftThumbstickLeft] = Keys.Left;
            singlePlayerControlsDefinition.mapping[Buttons.LeftThumbstickRight] = Keys.Right;

            singlePlayerControlsDefinition.mapping[Buttons.A] = Keys.A;
            singlePlayerControlsDefinition.mapping[Buttons.B] = Keys.B;
            singlePlayerControlsDefinition.mapping[Buttons.X] = Keys.X;
            singlePlayerControlsDefinition.mapping[Buttons.Y] = Keys.Y;

            singlePlayerControlsDefinition.mapping[Buttons.Start] = Keys.Enter;
            singlePlayerControlsDefinition.mapping[Buttons.Back] = Keys.Space;


            // Multiplayer

            // Player 1
            player1Def = new GamepadEmulationControlsDefinition();
  
            player1Def.mapping[Buttons.LeftThumbstickUp] = Keys.W;
            player1Def.mapping[Buttons.LeftThumbstickDown] = Keys.S;
            player1Def.mapping[Buttons.LeftThumbstickLeft] = Keys.A;
            player1Def.mapping[Buttons.LeftThumbstickRight] = Keys.D;

            player1Def.mapping[Buttons.A] = Keys.Q;
            player1Def.mapping[Buttons.B] = Keys.E;
            player1Def.mapping[Buttons.X] = Keys.Z;
            player1Def.mapping[Buttons.Y] = Keys.C;

            player1Def.mapping[Buttons.Start] = Keys.X;


            // Player 2
            player2Def = new GamepadEmulationControlsDefinition();

            player2Def.mapping[Buttons.LeftThumbstickUp] = Keys.T;
            player2Def.mapping[Buttons.LeftThumbstickDown] = Keys.G;
            player2Def.mapping[Buttons.LeftThumbstickLeft] = Keys.F;
            player2Def.mapping[Buttons.LeftThumbstickRight] = Keys.H;

            player2Def.mapping[Buttons.A] = Keys.R;
            player2Def.mapping[Buttons.B] = Keys.Y;
            player2Def.mapping[Buttons.X] = Keys.V;
            player2Def.mapping[Buttons.Y] = Keys.N;

            player2Def.mapping[Buttons.Start] = Keys.B;


            // Player 3
            player3Def = new GamepadEmulationControlsDefinition();

            player3Def.mapping[Buttons.LeftThumbstickUp] = Keys.I;
            player3Def.mapping[Buttons.LeftThumbstickDown] = Keys.K;
            player3Def.mapping[Buttons.LeftThumbstickLeft] = Keys.J;
            player3Def.mapping[Buttons.LeftThumbstickRight] = Keys.L;

            player3Def.mapping[Buttons.A] = Keys.U;
            player3Def.mapping[Buttons.B] = Keys.O;
            player3Def.mapping[Buttons.X] = Keys.M;
            player3Def.mapping[Buttons.Y] = Keys.OemPeriod;

            player3Def.mapping[Buttons.Start] = Keys.OemComma;


            // Player 4
            player4Def = new GamepadEmulationControlsDefinition();

            player4Def.mapping[Buttons.LeftThumbstickUp] = Keys.NumPad8;
            player4Def.mapping[Buttons.LeftThumbstickDown] = Keys.NumPad5;
            player4Def.mapping[Buttons.LeftThumbstickLeft] = Keys.NumPad4;
            player4Def.mapping[Buttons.LeftThumbstickRight] = Keys.NumPad6;

            player4Def.mapping[Buttons.A] = Keys.NumPad7;
            player4Def.mapping[Buttons.B] = Keys.NumPad9;
            player4Def.mapping[Buttons.X] = Keys.NumPad1;
            player4Def.mapping[Buttons.Y] = Keys.NumPad3;

            player4Def.mapping[Buttons.Start] = Keys.NumPad2;

        }

        public override void Initialize()
        {
            // Polls the pads once before the first Update, so that Update's first edge comparison
            // has a prior reading instead of the default state.
            UpdateGamePadStates();

            base.Initialize();
        }

        public void LoadAudio()
        {
            pauseSFX = Globals.content.Load<SoundEffect>("Audio/pause");
            unpauseSFX = Globals.content.Load<SoundEffect>("Audio/unpause");

            pauseSound = pauseSFX.CreateInstance();
            unpauseSound = unpauseSFX.CreateInstance();
        }


        public override void Update(GameTime gameTime)
        {

            // While the system guide is open, the previous readings stay as they are, so no new
            // edges, held times or press history are produced.
            if (!Guide.IsVisible)
            {
                UpdateGamePadStates();
                UpdateKeyboardStates();
                UpdateMouseStates();
                UpdateButtonLists();
            }
            
            // Runs after polling so that the pause menu reacts to this frame's button edges. It
            // still runs while the guide is visible, which keeps timeScale at 0 during that time.
            GlobalMenuHook();

            // Called last

            base.Update(gameTime);
        }

        private void GlobalMenuHook()
        {
            // Publishes the pause state every frame before anything else in the hook. TogglePause
            // reads this copy.
            Globals.pauseMenuActive = paused;

            // The time scale is reset every frame and only forced to 0 while paused or while the
            // guide is shown, so unpausing needs nothing beyond clearing paused.
            Globals.time.timeScale = 1;
            if(paused || Guide.IsVisible)
            {
                Globals.time.timeScale = 0;
                // Stop vibrations
                for(int i = 0 ; i < 4 ; i++)
                {
                    // The int argument selects the active-slot overload of Rumble, with i as the
                    // slot number.
                    Globals.controls.Rumble(i, 0, 0);
                }

                
                // Loop selected menu item
                if (IsButtonJustPressed(pauseController, Buttons.LeftThumbstickDown) || IsButtonJustPressed(pauseController, Buttons.DPadDown))
                {
                    selectedPMItem += 1;
                    // Wraps past the end of the list. With five items, down from index 4 goes to
                    // 0.
                    if (selectedPMItem >= GMItems.Count)
                    {
                        selectedPMItem = 0;
                    }
                }
                if (IsButtonJustPressed(pauseController, Buttons.LeftThumbstickUp) || IsButtonJustPressed(pauseController, Buttons.DPadUp))
                {
                    selectedPMItem -= 1;
                    if (selectedPMItem < 0)
                    {
                        // Wraps before the start of the list. With five items, up from index 0
                        // goes to 4.
                        selectedPMItem = GMItems.Count - 1;
                    }
                }

                // Check if player has selected a menu item

                if(Globals.screens.IsGameScreen())
                {
                    if (IsButtonJustPressed(pauseController, Buttons.A) || IsButtonJustPressed(pauseController, Buttons.Start))
                    {
                        // An item either carries its own callback or is dispatched by name to the
                        // screen manager. Either way the menu then toggles, which closes it.
                        if(GMItems[selectedPMItem].useDelegate)
                        {
                            GMItems[selectedPMItem].callbackFunction();
                        }
                        else
                        {
                            Globals.screens.CallGMFunc(GMItems[selectedPMItem].itemName);
                        }
                        TogglePause();
                    }
                }

                // Check if the player tries to resume
                if(IsButtonJustPressed(pauseController, Buttons.B) || IsButtonJustPressed(pauseController, Buttons.Back))
                {
                    TogglePause();
                }
            }
            else
            {
                // Pads are scanned from One to Four, so if several pads press Start in the same
                // frame, the lowest index takes control of the menu.
                PlayerIndex? playerWhoPressedStart = GetWhoJustPressed(Buttons.Start);
                if (playerWhoPressedStart != null && globalMenuHookActive)
                {
                    pauseController = (PlayerIndex)playerWhoPressedStart;
                    TogglePause();
                }
            }
        }

        public void TogglePause()
        {
            // Toggling is refused while the guide is shown, so neither state nor sounds change
            // then.
            if( Guide.IsVisible )
            {
                return;
            }

            // Because this is derived from Globals.pauseMenuActive rather than from paused, two
            // toggles in one frame after the hook has refreshed that copy both produce the same
            // value instead of cancelling each other (for example, A and B pressed together). This
            // holds unless something else writes Globals.pauseMenuActive in between.
            paused = !Globals.pauseMenuActive;

            if(paused)
            {
                // Opening the menu always starts the selection on the first item. timeScale drops
                // to 0 on the next GlobalMenuHook pass, not here.
                selectedPMItem = 0;
                pauseSound.Play();
                Globals.audio.PauseMusic();
            }
            else
            {
                unpauseSound.Play();
                // Resuming restores time immediately, so the rest of this frame already runs at
                // full speed.
                Globals.time.timeScale = 1;
                Globals.audio.UnpauseMusic();
            }
        }

        private float KeyHeldTime(Keys k)
        {
            if(keyHeldTime.Keys.Contains(k))
            {
                return keyHeldTime[k];
            }
            else
            {
                return 0.0f;
            }
        }
        /// <summary>
        /// Per-pad variant of KeyHeldTime. A button that has never been recorded for that pad reads
        /// as 0.
        /// </summary>
        private float ButtonHeldTime(PlayerIndex pi, Buttons b)
        {
            if(buttonHeldTime[(int)pi].Keys.Contains(b))
            {
                return buttonHeldTime[(int)pi][b];
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Takes object so that it can serve as the Globals.time timer callback, which
        /// SetTimedVibrate hands the PlayerIndex.
        /// </summary>
        private void StopRumble(object playerIndex)
        {
            PlayerIndex pi = (PlayerIndex)playerIndex;
            GamePad.SetVibration(pi, 0f, 0f);
        }

        private void CheckActivePlayerIndexValid(int activePlayer)
        {
            // Outside safe mode, any slot outside 0–3 throws ArgumentOutOfRangeException before
            // the caller indexes the slot arrays.
            if (activePlayer < 0 || activePlayer > 3)
            {
                if (Globals.safeMode)
                {
                    activePlayer = Math.Min(Math.Max(activePlayer, 0), 3);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("activePlayer must be between 0 and 3, inclusive.");
                }
            }
        }

        public void SetGamepadEmulationMode(GamepadEmulationMode mode)
        {
            // Every definition is first replaced with an empty one, so pads not named by the
            // chosen mode end up with no keys. Singleplayer fills only pad One, Muliplayer fills
            // all four, and any other mode leaves every pad empty.
            emulationMode = mode;

            // Clear all mappings first
 
            controlsDefinitions = controlsDefinitions.Select((GamepadEmulationControlsDefinition def, int index) => { return new GamepadEmulationControlsDefinition(); }).ToArray();

            switch (mode)
            {
                case GamepadEmulationMode.Singleplayer:
                    controlsDefinitions[0] = singlePlayerControlsDefinition;
                    break;
                case GamepadEmulationMode.Muliplayer:
                    controlsDefinitions[0] = player1Def;
                    controlsDefinitions[1] = player2Def;
                    controlsDefinitions[2] = player3Def;
                    controlsDefinitions[3] = player4Def;
                    break;
                default:
                    break;
            }

            // Apply emulation mapping
            for(int i = 0 ; i < 4 ; i++)
            {
                // Only the current pad states receive the new definitions. The saved previous
                // states keep theirs until the next UpdateGamePadStates copies them over.
                gamePadStates[i].SetEmulationControlsDefinition(controlsDefinitions[i]);
            }
        }

        public void DefineEmulationControls(PlayerIndex player, Keys? LUp, Keys? LDown, Keys? LLeft, Keys? LRight, Keys? RUp, Keys? RDown, Keys? RLeft, Keys? RRight, Keys? A, Keys? B, Keys? X, Keys? Y, Keys? Start, Keys? Back, Keys? LeftShoulder, Keys? RightShoulder, Keys? LeftTrigger, Keys? RightTrigger, Keys? DPadUp, Keys? DPadDown, Keys? DPadLeft, Keys? DPadRight, Keys? LeftThumbstickButton, Keys? RightThumbstickButton)
        {
        }

        /// <summary>
        /// Replaces one pad's definition and applies it to that pad's current state straight away,
        /// independent of the emulation mode.
        /// </summary>
        public void DefineEmulationControls(PlayerIndex player, GamepadEmulationControlsDefinition controlsDefinition)
        {
            controlsDefinitions[(int)player] = controlsDefinition;
            gamePadStates[(int)player].SetEmulationControlsDefinition(controlsDefinition);
        }

        /// <summary>
        /// Edits the mapping of the definition already stored for that pad rather than installing a
        /// new one.
        /// </summary>
        public void DefineEmulationControl(PlayerIndex player, Buttons button, Keys key)
        {
            controlsDefinitions[(int)player].mapping[button] = key;
        }

        private void UpdateKeyboardStates()
        {
            oldKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();

            // A key is just pressed if it is down now and was up last frame. Released is the
            // reverse. Both lists are rebuilt every frame, so a list obtained earlier keeps
            // describing the frame it came from.
            keysPressed = keyboardState.GetPressedKeys().Where((Keys key) => { return oldKeyboardState.IsKeyUp(key); }).ToList();
            keysReleased = oldKeyboardState.GetPressedKeys().Where((Keys key) => { return keyboardState.IsKeyUp(key); }).ToList();

            // A key enters keyHeldTime when first held and is reset to 0 on release. Held time
            // grows by Globals.time.elapsed per frame, e.g. three frames at 0.016 give 0.048.
            foreach (Keys k in keyHeldTime.Keys)
            {
                if (keyboardState.IsKeyUp(k))
                {
                    keyHeldTime[k] = 0.0f;
                }
            }

            foreach (Keys k in keyboardState.GetPressedKeys())
            {

                if (keyHeldTime.Keys.Contains(k))
                {
                    keyHeldTime[k] += Globals.time.elapsed;
                }
                else
                {
                    keyHeldTime[k] = Globals.time.elapsed;
                }

            }


            // Enter must be a fresh press while either Alt key is down. Holding Alt+Enter
            // therefore flips fullscreen once, not every frame.
            if(AltEnterTogglesFullscreen && (IsKeyDown(Keys.LeftAlt) || IsKeyDown(Keys.RightAlt)))
            {
                if(keysPressed.Contains(Keys.Enter))
                {
                    Globals.fullscreen = !Globals.fullscreen;
                }
            }
        }

        private void UpdateMouseStates()
        {
            oldMouseState = mouseState;
            mouseState = Mouse.GetState();

            // Pixel movement since the previous Update. On the first Update the previous state is
            // the default MouseState, so the delta equals the cursor's absolute position.
            mousedxy = new Vector2(mouseState.X - oldMouseState.X, mouseState.Y - oldMouseState.Y);
        }

        /// <summary>
        /// Keeps a per-pad history of button press edges and how long each button is held. Pads
        /// whose input is ignored record nothing.
        /// </summary>
        private void UpdateButtonLists()
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                VirtualGamePadState state = gamePadStates[(int)i];
                VirtualGamePadState oldState = oldGamePadStates[(int)i];

                // A skipped pad keeps its held times frozen. A button held for 0.5 s before
                // IgnoreInput keeps reporting 0.5 until input resumes and the button is released.
                if (!inputActive[(int)i])
                {
                    continue;
                }

                // Iterate through all buttons
                foreach (Buttons button in GetValues<Buttons>())
                {
                    // Held time grows while the button is down and drops to 0 when it is up.
                    buttonHeldTime[(int)i][button] = state.IsButtonDown(button) ? ButtonHeldTime(i, button) + Globals.time.elapsed : 0.0f;

                    // Only the frame where a button goes down is recorded, so holding a button
                    // adds a single entry.
                    if (state.IsButtonDown(button) && oldState.IsButtonUp(button))
                    {
                        buttonLists[(int)i].Add(button);

                        // Keeps the newest 100 presses by dropping the oldest first, for example a
                        // 101st press removes entry 0.
                        while (buttonLists[(int)i].Count > 100)
                        {
                            buttonLists[(int)i].RemoveAt(0);
                        }

                    }
                }
            }
        }

        public static IEnumerable<T> GetValues<T>()
        {
            // Reads the public static fields of the type by reflection. For an enum such as
            // Buttons, these are its named members, so callers can loop over every button.
            return typeof(T).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Select(x => (T)x.GetValue(null));
        }

        private void UpdateGamePadStates()
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                // The current reading becomes the previous one before the pad is refreshed. Every
                // just-pressed and just-released check compares these two.
                oldGamePadStates[(int)i] = gamePadStates[(int)i];
                // The pad's inputActive flag is passed along, and the pad state decides what an
                // inactive pad reports.
                gamePadStates[(int)i].UpdateStates(i, inputActive[(int)i]);


            }
        }

        public bool IsMouseLeftButtonDown()
        {
            return mouseState.LeftButton == ButtonState.Pressed;
        }
        public bool IsMouseMiddleButtonDown()
        {
            return mouseState.MiddleButton == ButtonState.Pressed;
        }
        public bool IsMouseRightButtonDown()
        {
            return mouseState.RightButton == ButtonState.Pressed;
        }
        public bool IsMouseLeftButtonJustClicked()
        {
            // True only on the frame the button goes down. A held button reports false from the
            // next frame on.
            return mouseState.LeftButton == ButtonState.Pressed && oldMouseState.LeftButton == ButtonState.Released;
        }
        public bool IsMouseMiddleButtonJustClicked()
        {
            return mouseState.MiddleButton == ButtonState.Pressed && oldMouseState.MiddleButton == ButtonState.Released;
        }
        public bool IsMouseRightButtonJustClicked()
        {
            return mouseState.RightButton == ButtonState.Pressed && oldMouseState.RightButton == ButtonState.Released;
        }
        public int mouseScrollWheelValue
        {
            get
            {
                return mouseState.ScrollWheelValue;
            }
        }
        public void SetMouseVisibility(bool visibility)
        {
            Globals.game.IsMouseVisible = visibility;
        }
        public void SetMousePosition(Vector2 position)
        {
            // Inverse of mousePosition. With a 1920x1080 screen and a 1280x720 viewport, (960,540)
            // becomes (0.5,0.5) and then (640,360) in pixels. The pixel conversion uses the
            // viewport size rather than the window client size.
            SetMousePositionNormalised(new Vector2(position.X / Globals.SCREEN_WIDTH, position.Y / Globals.SCREEN_HEIGHT));
        }
        public void SetMousePositionNormalised(Vector2 position)
        {
            Mouse.SetPosition((int)(position.X * Globals.graphics.GraphicsDevice.Viewport.Width), (int)(position.Y * Globals.graphics.GraphicsDevice.Viewport.Height));
        }

        //  KEYBOARD
        public List<Keys> GetKeysHeld()
        {
            return keyboardState.GetPressedKeys().ToList();
        }
        public List<Keys> GetKeysPressed()
        {
            return keysPressed;
        }
        public List<Keys> GetKeysReleased()
        {
            return keysReleased;
        }
        public bool IsKeyJustPressed(Keys key)
        {
            return keysPressed.Contains(key);
        }
        public bool IsKeyJustReleased(Keys key)
        {
            return keysReleased.Contains(key);
        }
        public float GetKeyHeldTime(Keys key)
        {
            return KeyHeldTime(key);
        }
        public bool IsKeyDown(Keys key)
        {
            return keyboardState.IsKeyDown(key);
        }
        public bool IsKeyUp(Keys key)
        {
            return keyboardState.IsKeyUp(key);
        }

        //  GAMEPAD ---- PLAYERINDEX
        public PlayerIndex? GetPlayerIndexForActivePlayer(int activePlayer)
        {
            // Outside safe mode, an invalid slot throws here before the arrays are read. A valid
            // but empty slot yields null.
            CheckActivePlayerIndexValid(activePlayer);

            if (activePlayerSet[activePlayer])
            {
                return activePlayers[activePlayer];
            }
            else
            {
                return null;
            }

        }
        public VirtualGamePadState GetGamePadState(PlayerIndex playerIndex)
        {
            return gamePadStates[(int)playerIndex];
        }
        public bool IsButtonDown(PlayerIndex playerIndex, Buttons button)
        {
            return gamePadStates[(int)playerIndex].IsButtonDown(button);
                
        }
        public float GetButtonHeldTime(PlayerIndex playerIndex, Buttons button)
        {
            return ButtonHeldTime(playerIndex, button);
        }
        public bool IsButtonJustPressed(PlayerIndex playerIndex, Buttons button)
        {
            return oldGamePadStates[(int)playerIndex].IsButtonUp(button) && gamePadStates[(int)playerIndex].IsButtonDown(button);
        }
        public bool IsButtonJustReleased(PlayerIndex playerIndex, Buttons button)
        {
            return oldGamePadStates[(int)playerIndex].IsButtonDown(button) && gamePadStates[(int)playerIndex].IsButtonUp(button);
        }
        public bool IsButtonUp(PlayerIndex playerIndex, Buttons button)
        {
            return gamePadStates[(int)playerIndex].IsButtonUp(button);
        }
        public float GetLeftTriggerValue(PlayerIndex playerIndex)
        {
            return gamePadStates[(int)playerIndex].Triggers.Left;
        }
        public float GetRightTriggerValue(PlayerIndex playerIndex)
        {
            return gamePadStates[(int)playerIndex].Triggers.Right;
        }
        public Vector2 GetLeftThumbstickValue(PlayerIndex playerIndex)
        {
            // Y is negated so that pushing up gives a negative Y, which matches GetDPadVector,
            // where up is -1.
            return gamePadStates[(int)playerIndex].ThumbSticks.Left * new Vector2(1f, -1f);
        }
        public Vector2 GetRightThumbstickValue(PlayerIndex playerIndex)
        {
            return gamePadStates[(int)playerIndex].ThumbSticks.Right * new Vector2(1f, -1f);
        }
        public void Rumble(PlayerIndex playerIndex, float LFO, float HFO)
        {
            GamePad.SetVibration(playerIndex, LFO, HFO);
        }
        public void SetTimedVibrate(PlayerIndex playerIndex, float LFO, float HFO, float time)
        {
            GamePad.SetVibration(playerIndex, LFO, HFO);
            // Vibration starts now, and the timer stops it after the given time by calling
            // StopRumble with this PlayerIndex.
            Globals.time.SetTimer(time, StopRumble, playerIndex);
        }
        public List<Buttons> GetButtonsPressed(PlayerIndex playerIndex)
        {
            // Returns a copy of the history and then clears it, so each press is handed out once.
            // A second call in the same frame returns an empty list.
            List<Buttons> buttons = new List<Buttons>(buttonLists[(int)playerIndex]);
            buttonLists[(int)playerIndex].Clear();

            return buttons;
        }
        /// <summary>
        /// Current snapshot built by testing every Buttons member. Unlike GetButtonsPressed, it
        /// consumes nothing.
        /// </summary>
        public List<Buttons> GetButtonsHeld(PlayerIndex playerIndex)
        {
            List<Buttons> currentButtons = new List<Buttons>();

            foreach (Buttons button in GetValues<Buttons>())
            {
                if (gamePadStates[(int)playerIndex].IsButtonDown(button))
                {
                    currentButtons.Add(button);
                }
            }

            return currentButtons;
        }
        public void ResumeInput(PlayerIndex playerIndex)
        {
            inputActive[(int)playerIndex] = true;
        }
        public Vector2 GetDPadVector(PlayerIndex playerIndex)
        {
            Vector2 dPadVector = Vector2.Zero;

            // Point Y value (up and down)

            dPadVector.Y += gamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadUp) ? -1 : 0;
            // The components are not normalised. Up+Left gives (-1,-1), and opposite directions
            // held together cancel to 0.
            dPadVector.Y += gamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadDown) ? 1 : 0;

            
            // Point X value (left and right)

            dPadVector.X += gamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadLeft) ? -1 : 0;
            dPadVector.X += gamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadRight) ? 1 : 0;
            

            return dPadVector;
        }
        public void IgnoreInput(PlayerIndex playerIndex)
        {
            inputActive[(int)playerIndex] = false;
        }

        //  ACTIVEPLAYER (for asymmetrical control allocation)
        public VirtualGamePadState GetGamePadState(int activePlayer)
        {
            // Unlike the other slot overloads, this one neither validates the slot nor checks
            // activePlayerSet. An empty slot returns the pad stored for it, which at first has the
            // slot's own number.
            return GetGamePadState(activePlayers[activePlayer]);
        }
        public bool IsButtonDown(int activePlayer, Buttons button)
        {
            CheckActivePlayerIndexValid(activePlayer);

            // Each slot overload answers with a neutral value for an empty slot: false, 0, zero
            // vectors or empty lists. IsButtonUp answers true.
            if (!activePlayerSet[activePlayer])
            {
                return false;
            }

            return IsButtonDown(activePlayers[activePlayer], button);
        }
        public float GetButtonHeldTime(int activePlayer, Buttons button)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return 0;
            }

            return GetButtonHeldTime(activePlayers[activePlayer], button);
        }
        public bool IsButtonJustPressed(int activePlayer, Buttons button)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return false;
            }

            return IsButtonJustPressed(activePlayers[activePlayer], button);
        }
        public bool IsButtonJustReleased(int activePlayer, Buttons button)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return false;
            }

            return IsButtonJustReleased(activePlayers[activePlayer], button);
        }
        public bool IsButtonUp(int activePlayer, Buttons button)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return true;
            }

            return IsButtonUp(activePlayers[activePlayer], button);
        }
        public float GetLeftTriggerValue(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return 0;
            }

            return GetLeftTriggerValue(activePlayers[activePlayer]);
        }
        public float GetRightTriggerValue(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return 0;
            }

            return GetRightTriggerValue(activePlayers[activePlayer]);
        }
        public Vector2 GetLeftThumbstickValue(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return Vector2.Zero;
            }

            return GetLeftThumbstickValue(activePlayers[activePlayer]);
        }
        public Vector2 GetRightThumbstickValue(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return Vector2.Zero;
            }

            return GetRightThumbstickValue(activePlayers[activePlayer]);
        }
        public void Rumble(int activePlayer, float LFO, float HFO)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return;
            }

            Rumble(activePlayers[activePlayer], LFO, HFO);
        }
        public void SetTimedVibrate(int activePlayer, float LFO, float HFO, float time)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return;
            }

            SetTimedVibrate(activePlayers[activePlayer], LFO, HFO, time);
        }
        public List<Buttons> GetButtonsPressed(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return new List<Buttons>();
            }

            return GetButtonsPressed(activePlayers[activePlayer]);
        }
        public List<Buttons> GetButtonsHeld(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return new List<Buttons>();
            }

            return GetButtonsHeld(activePlayers[activePlayer]);
        }
        public void ResumeInput(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            // Ignores activePlayerSet and acts on whichever pad the slot holds, even while the
            // slot is empty. IgnoreInput(int) does the same.
            ResumeInput(activePlayers[activePlayer]);
        }
        public Vector2 GetDPadVector(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            if (!activePlayerSet[activePlayer])
            {
                return Vector2.Zero;
            }

            return GetDPadVector(activePlayers[activePlayer]);
        }
        public void IgnoreInput(int activePlayer)
        {
            CheckActivePlayerIndexValid(activePlayer);

            IgnoreInput(activePlayers[activePlayer]);
        }

        //  SUMMATION (Any player)
        public bool IsButtonDown(Buttons button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (IsButtonDown((PlayerIndex)i, button))
                {
                    return true;
                }
            }

            return false;
        }
        public bool IsButtonJustPressed(Buttons button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (IsButtonJustPressed((PlayerIndex)i, button))
                {
                    return true;
                }
            }

            return false;
        }
        public bool IsButtonJustReleased(Buttons button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (IsButtonJustReleased((PlayerIndex)i, button))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the lowest-numbered pad that pressed the button this frame, or null if none did.
        /// </summary>
        public PlayerIndex? GetWhoJustPressed(Buttons button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (IsButtonJustPressed((PlayerIndex)i, button))
                {
                    return (PlayerIndex)i;
                }
            }

            return null;
        }

        /// <summary>
        /// Works on physical pads. GetPlayersWithButtonDown works on slots instead, so it only
        /// reports filled slots and returns slot numbers.
        /// </summary>
        public List<PlayerIndex> GetGamepadsWithButtonDown(Buttons button)
        {
            List<PlayerIndex> list = new List<PlayerIndex>();

            for (int i = 0; i < 4; i++)
            {
                if (IsButtonDown((PlayerIndex)i, button))
                {
                    list.Add((PlayerIndex)i);
                }
            }

            return list;
        }
        public List<int> GetPlayersWithButtonDown(Buttons button)
        {
            List<int> list = new List<int>();

            for (int i = 0; i < 4; i++)
            {
                if (IsButtonDown(i, button))
                {
                    list.Add(i);
                }
            }

            return list;
        }

        public void IgnoreAllInput()
        {
            for (int i = 0; i < 4; i++)
            {
                IgnoreInput((PlayerIndex)i);
            }
        }
        public void ResumeAllInput()
        {
            for (int i = 0; i < 4; i++)
            {
                ResumeInput((PlayerIndex)i);
            }
        }
        /// <summary>
        /// A filled slot is kept unless force is set, a null pad is ignored, and without force a
        /// pad already in another filled slot is refused. For example, with slot 0 holding Two,
        /// SetActivePlayer(1, Two, false) does nothing, while SetActivePlayer(1, Three, false)
        /// fills slot 1.
        /// </summary>
        public void SetActivePlayer(int activePlayer, PlayerIndex? playerIndex, bool force)
        {
            if (activePlayerSet[activePlayer] && !force)
            {
                return;
            }

            if (playerIndex == null)
            {
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                if (activePlayerSet[i])
                {
                    if (activePlayers[i] == playerIndex && !force)
                    {
                        return;
                    }
                }
            }

            CheckActivePlayerIndexValid(activePlayer);

            activePlayers[activePlayer] = (PlayerIndex)playerIndex;
            activePlayerSet[activePlayer] = true;
        }
        public void UnsetActivePlayer(int activePlayer)
        {
            // Only the flag is cleared. The stored PlayerIndex remains, which the int overloads of
            // GetGamePadState, IgnoreInput and ResumeInput still use.
            activePlayerSet[activePlayer] = false;
        }
        public void UnsetAllActivePlayers()
        {
            for (int i = 0; i < 4; i++)
            {
                UnsetActivePlayer(i);
            }
        }
        public int GetNumberOfActivePlayers()
        {
            // Counts filled flags regardless of position. For example, slots 0 and 2 filled gives
            // 2.
            return activePlayerSet.Count(a => a);
        }
        public bool IsActivePlayerSet(int activePlayer)
        {
            return activePlayerSet[activePlayer];
        }
        /// <summary>
        /// Compares against each filled slot; unassigned slots yield null and never match, and a
        /// null pad matches no slot.
        /// </summary>
        public bool ActivePlayerSet(PlayerIndex? who)
        {
            for (int i = 0; i < 4; i++)
            {
                if (who.HasValue && GetPlayerIndexForActivePlayer(i) == who.Value)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
