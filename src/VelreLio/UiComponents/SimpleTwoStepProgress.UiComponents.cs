using VelreLio.UiComponents;

namespace GeneralShared {
    /// <summary>
    /// The windows' side of a progress: a control that shows it, and how the run it follows ended.
    /// </summary>
    public partial class SimpleTwoStepProgress {
        /// <summary>
        /// An empty progress that cannot be cancelled.
        /// </summary>
        public SimpleTwoStepProgress() : this(string.Empty, SimplePercent.Zero, SimplePercent.Zero, null) { }

        /// <summary>
        /// An empty progress that the control shows from now on.
        /// </summary>
        internal SimpleTwoStepProgress(DualProgressControl control) : this() => control.Follow(this);

        /// <summary>
        /// True once the run has reported how it ended.
        /// </summary>
        public volatile bool SomethingToSay;

        /// <summary>
        /// True when the run ended without an error.
        /// </summary>
        public volatile bool Fine;

        /// <summary>
        /// True once the run's result has been kept.
        /// </summary>
        public volatile bool Saved;

        /// <summary>
        /// The error the run ended with.
        /// </summary>
        public volatile string? BadMessage;

        /// <summary>
        /// Back to an empty progress with nothing reported.
        /// </summary>
        public void Reset() {
            SomethingToSay = Fine = Saved = false;
            BadMessage = null;
            Update(string.Empty, SimplePercent.Zero, SimplePercent.Zero);
        }
    }
}
