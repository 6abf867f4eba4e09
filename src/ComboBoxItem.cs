namespace NurEmrMaintain
{
    /// <summary>
    /// A list entry: shows Text, carries Value (a code string, or a paper kind number).
    /// </summary>
    public class ComboBoxItem
    {
        public string Text = "";
        public object Value;

        public override string ToString()
        {
            return Text;
        }
    }
}
