using System;

namespace WindowsPhoneApplication1
{
    /// <summary>
    /// The data behind the main page. The pages only ask whether it is loaded and load it.
    /// </summary>
    public class MainViewModel
    {
        public bool IsDataLoaded
        {
            get;
            private set;
        }

        public void LoadData()
        {
            this.IsDataLoaded = true;
        }
    }
}
