using System.Windows.Forms;

namespace SYMELOR
{
    /// <summary>
    /// The overwrite question for a single file: the dialog for several files without いいえ.
    /// </summary>
    public class Form_SingleOverWrite : Form_MultiOverWrite
    {
        public Form_SingleOverWrite()
        {
            button_Yes.Location = button_No.Location;
            button_No.Visible = false;
        }

        public Label label_SingleOverWrite
        {
            get { return label_OverWrite; }
        }
    }
}
