/*
 * Shows a scrolling list of credits over a background, with a logo that settles near the top once
 * every line has passed. OnSwitchIn resets scroll to -17 and starts the credits music. Update then
 * advances scroll by elapsed seconds, ten times as fast while A is held, until scroll reaches
 * maxScroll. Draw places every line and the logo from scroll alone. Back leaves at any time, while
 * A leaves only after scrolling has finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.Screens
{
    public class CreditsScreen : Screen
    {
        /// <summary>
        /// Order matters here: Draw picks the heading style by array index, so inserting or
        /// removing a line shifts which entries get that style.
        /// </summary>
        string[] creditsText = {
            "CREDITS",
            "",
            "",
            "",
            "",
            "MENU ART",
            "Sam Holloway",
            "",
            "",
            "BOX ART",
            "Lee Brandt",
            "",
            "",
            "BOP",
            "Sam Holloway",
            "Chris Vale",
            "Dana Whitlock",
            "",
            "",
            "HIGH HOPES",
            "Robin Ashcroft",
            "Kim Ostrander",
            "Jamie Calder",
            "Dana Whitlock",
            "Toby Renshaw",
            "Sam Holloway",
            "",
            "",
            "JURASSIC BAR",
            "Robin Ashcroft",
            "Dana Whitlock",
            "Kim Ostrander",
            "Sam Holloway",
            "Toby Renshaw",
            "Chris Vale",
            "",
            "",
            "CAVE IN",
            "Chris Vale",
            "Lee Brandt",
            "",
            "",
            "TRIANGLE MAN",
            "Sam Holloway",
            "",
            "",
            "",
            "SPECIAL THANKS",
            "Max Everly",
            "Drew Pemberton",
            "",
            "",
            "TESTERS",
            "Nico Hale",
            "Riley Stone",
            "Casey Lund",
            "Drew Pemberton",
            "Jesse Marlow",
            "Morgan Hayes",
            "Quinn Abbott",
            "Avery Lindqvist",
            "Rowan Petrakis",
            "Ellis Garner",
            "Frankie Garner",
            "Max Everly",
            "Harper Quill",
            "Reese Donovan",
            "Sky Fenwick",
            "Blake Corrigan", };

        private bool speed = false;

        private Texture2D bg;

        private Texture2D logo;

        private Texture2D back;

        private Texture2D a;

        private float scroll = 0;

        private int maxScroll = 0;

        public override void LoadContent()
        {
            bg = Globals.content.Load<Texture2D>("Images/Background");
            logo = Globals.content.Load<Texture2D>("Images/Credits/LogoTrans");
            back = Globals.content.Load<Texture2D>("Images/Credits/Back");
            a = Globals.content.Load<Texture2D>("Images/Credits/a");
            // Two lines past the last entry. At that point the final line sits at y -150, off the
            // top, and the logo sits at y 50.
            maxScroll = creditsText.Length + 2;
        }

        public override void Update()
        {

            if (scroll < maxScroll)
            {
                if (speed)
                {
                    scroll += Globals.time.elapsed * 10;
                }
                else
                {
                    scroll += Globals.time.elapsed;
                }
            }

            // speed was already read above this point, so holding A takes effect from the next
            // frame.
            if (Globals.controls.IsButtonDown(Buttons.A))
            {
                speed = true;
            }
            else
            {
                speed = false;
            }

            // A returns only once scrolling is done, when the prompt reads Return. Back returns at
            // any point.
            if ((Globals.controls.IsButtonJustPressed(Buttons.A) && scroll >= maxScroll) || Globals.controls.IsButtonJustPressed(Buttons.Back))
            {
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
            }
        }

        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = false;
            scroll = -17;
            Globals.audio.StopMusic();
            Globals.audio.PlayMusic("credits");
            base.OnSwitchIn();
        }

        public override void OnSwitchOut()
        {
            Globals.audio.StopMusic();
            base.OnSwitchOut();
        }

        public override void Draw()
        {

            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(bg, new Rectangle(0, 0, 1280, 720), Color.White);

            for (int i = 0; i < creditsText.Length; i++)
            {
                switch (i)
                {
                    case 0 + 5:
                    case 4 + 5:
                    case 8 + 5:
                    case 14 + 5:
                    case 23 + 5:
                    case 32 + 5:
                    case 37 + 5:
                    case 42 + 5:
                    case 47 + 5:
                        // These case values equal the array indexes of the section headings (5, 9,
                        // 13, 19, 28, 37, 42, 47 and 52). Headings are drawn 1.5 times larger and
                        // raised 20 pixels.
                        Globals.spriteBatch.DrawString(Globals.crayonFont, creditsText[i], new Vector2(100, (int)((i + scroll) * 50 - (scroll * 100) - 20)), Color.Black, 0, Vector2.Zero, 1.5f, new SpriteEffects(), 0);
                        break;
                    case 0:
                        // The title is drawn at twice the size, further right, and raised 50
                        // pixels.
                        Globals.spriteBatch.DrawString(Globals.crayonFont, creditsText[i], new Vector2(200, (int)((i + scroll) * 50 - (scroll * 100) - 50)), Color.Black, 0, Vector2.Zero, 2f, new SpriteEffects(), 0);
                        break;
                    default:
                        Globals.spriteBatch.DrawString(Globals.crayonFont, creditsText[i], new Vector2(100, (int)((i + scroll) * 50 - (scroll * 100))), Color.Black);
                        break;
                }
            }

            // Moves with the text at 50 pixels per unit and ends at y 50 when scroll reaches
            // maxScroll.
            Globals.spriteBatch.Draw(logo, new Vector2(250, (int)(50 + maxScroll * 50 - scroll * 50f)), Color.White);

            Globals.spriteBatch.Draw(a, new Vector2(1280 - 200-85, 720 - 140), Color.White);
            Globals.spriteBatch.Draw(back, new Vector2(1280 - 280, 720 - 80), Color.White);

            // The A prompt reads Faster while scrolling and Return afterwards, matching what A
            // does in Update.
            Globals.spriteBatch.DrawString(Globals.crayonFont, (scroll < maxScroll) ? "Faster" : "Return", new Vector2(1280 - 160 - 50, 720 - 130), Color.Black);
            Globals.spriteBatch.DrawString(Globals.crayonFont, "Return", new Vector2(1280 - 160-50, 720 - 70), Color.Black);

            Globals.spriteBatch.End();
        }
    }
}
