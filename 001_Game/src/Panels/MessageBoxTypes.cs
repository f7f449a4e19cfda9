/*
 * Message box button sets, possible results, and the close callback that reports the chosen
 * result.
 */
using Controls;

namespace Game.Panels {
    public delegate void MessageBoxClosedHandler(object sender, MessageBoxResults results);

    public enum MessageBoxButtons {
        Ok, YesNo
    }

    public enum MessageBoxResults {
        Ok, Yes, No
    }
}
