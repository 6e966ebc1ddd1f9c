/*
 * Hosts the game in a maximized Windows Forms window. Once a registry check passes, Load attaches
 * the Director to the form and runs a scene holding a StartLayer. Each OnPaint runs one Director
 * main-loop pass and then invalidates the form, so painting repeats continuously. Closing pauses
 * the Director, stops all sounds and disposes the Director before the form closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Data;

using Cocos2d;
using Microsoft.Win32;

namespace FlightCommander
{
    public class GameForm : Form
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;

        public GameForm()
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            // Clears the menu that InitializeComponent assigned.
            this.Menu = null;
            this.Text = "Flight Commander";
            if (!VerifyGenuine())
            {
                // When the check fails, the Load handler is never attached, so no scene is
                // started.
                Close();
                return;
            }

            this.Load += new EventHandler(onLoad);
        }

        private void onLoad(object sender, EventArgs e)
        {
            Director.Instance.AttachWindow(this);

            Cocos2d.Scene scene = new Cocos2d.Scene();

            scene.AddChild(new StartLayer());
            Director.Instance.Run(scene);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Director.Instance.IsPaused = true;
            SoundManager.Instance.StopAllSounds();
            Director.Instance.Dispose();

            base.OnClosing(e);
        }

        /// <summary>
        /// The empty override skips background erasing, leaving the whole surface to the Director's
        /// drawing.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Escape)
            {
                System.Windows.Forms.Application.Exit();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Director.Instance.MainLoop();

            // Invalidate queues the next paint, which makes OnPaint the frame loop.
            Invalidate();
        }

        bool VerifyGenuine()
        {
            try
            {
                RegistryKey oHKLM = Registry.LocalMachine;
                RegistryKey oRegKey = oHKLM.OpenSubKey(@"Software\SynoMex\FlightCommander");
                object data = oRegKey.GetValue("Version");
                int nVersion = (int)data;
                // Only an int value of at least 1000 passes. A missing key or value, or a value
                // that is not an int, throws into the catch and returns false.
                if( nVersion >= 1000 )
                {
                    return true;
                }

            }
            catch (Exception)
            {
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            // 
            // mainMenu1
            // 
            this.Menu = this.mainMenu1;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Text = "GameForm";
            this.AutoScroll = true;
        }
    }
}
