using System;


namespace ExitGames.Client.DemoParticle
{
    /// <summary>A simple class for (fixed) time-dependent calculations.</summary>
    /// <remarks>
    /// Set the Interval from the outside.
    /// Call ShouldExecute in your main loop, which returns true after Interval (in milliseconds) passed.
    /// </remarks>
    public class TimeKeeper
    {
        private bool shouldExecute;
        /// <summary>
        /// The clock starts at construction, so the first timed execution comes only after Interval
        /// has passed.
        /// </summary>
        private int lastExecutionTime = System.Environment.TickCount;

        //the current speed of our checks
        public int Interval { get; set; }

        //could be used to pause this
        public bool IsEnabled { get; set; }

        public bool ShouldExecute
        {
            // Always false while disabled. Otherwise it stays true once forced or overdue, until
            // Reset is called. Unchecked int subtraction keeps the elapsed time right across
            // TickCount wraparound.
            get { return this.IsEnabled && (this.shouldExecute || System.Environment.TickCount - this.lastExecutionTime > this.Interval); }
            set { this.shouldExecute = value; }
        }

        /// <summary>
        /// Creates a new TimeKeeper.
        /// </summary>
        /// <param name="interval">Interval in milliseconds.</param>
        public TimeKeeper(int interval)
        {
            this.IsEnabled = true;
            this.Interval = interval;
        }

        /// <summary>
        /// Call after each execution to clear a forced run and start the next interval.
        /// </summary>
        public void Reset()
        {
            this.shouldExecute = false;
            this.lastExecutionTime = System.Environment.TickCount;
        }
    }
}
