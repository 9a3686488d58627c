/*
 * Works as a WinForms timer that notes when it is enabled, so callers can read how long it has run
 * as hh:mm:ss. The Enabled setter stamps the start time and ElapsedTime measures from that stamp.
 */
using System;
using System.Windows.Forms;


namespace SqlRunner.controls
{
    /// <summary>
    /// New Windows TimerExtended Control Class
    /// </summary>
    public class TimerExtended : System.Windows.Forms.Timer
    {
        #region Private Members

        DateTime startTime;

        #endregion

        #region Constructor

        public TimerExtended(System.ComponentModel.IContainer container)
            : base(container)
        {
            base.Enabled = false;

            this.Interval = 1000;
        }

        #endregion

        #region Public Interface

        private void TimerExtended_Tick(object sender, System.EventArgs e)
        {

        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                if (value)
                {
                    // Each enable resets the stamp, so elapsed time counts from the latest start
                    // rather than adding up runs.
                    this.startTime = System.DateTime.Now;
                }

                base.Enabled = value;
            }
        }

        public string ElapsedTime
        {
            get
            {
                // A TimeSpan under a day prints as hh:mm:ss with optional fractions; for example
                // 00:01:05.1234567 becomes 00:01:05.
                return (System.DateTime.Now - this.startTime).ToString().Substring(0, 8);
            }
        }
        #endregion
    }
}
