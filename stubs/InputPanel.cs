// Stand-in for the device's on-screen keyboard (Microsoft.WindowsCE.Forms.InputPanel). A desktop
// has none, so Enabled only keeps the value it is given.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public bool Enabled { get; set; }
    }
}
