/*
 * Shows a dialog whose text is set through public string fields before it is shown. Window_Loaded
 * copies those strings into the label and both buttons. A click on either button stores the choice
 * in returnValue and closes the window, and the caller reads returnValue afterwards.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System.Windows;
using System.Windows.Controls;




namespace BootConfigure_WPF
{
    //*******************************
    // 跳出對話框
    //*******************************
    public partial class Frm_popDialog : Window
    {

        public string str_lbl_Dialog_comment = "";
        public string str_btn_now = "";
        public string str_btn_later = "";
        public bool returnValue = false;


        public Frm_popDialog()
        {
            InitializeComponent();
            SizeChange();
        }



        private void SizeChange()
        {
            double thisScreen_Width;
            double thisScreen_Height;

            double originalScreen_Width;
            double originalScreen_Height;

            double screenWidthMagnification;
            double screenHeightMagnification;

            thisScreen_Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            thisScreen_Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            originalScreen_Width = SystemParameters.PrimaryScreenWidth;
            originalScreen_Height = SystemParameters.PrimaryScreenHeight;
            // Dividing the WinForms screen bounds by WPF's SystemParameters size gives the display
            // scale, e.g. 3840 / 1920 = 2.
            screenWidthMagnification = thisScreen_Width / originalScreen_Width;
            screenHeightMagnification = thisScreen_Height / originalScreen_Height;

            // Scales the designed size against a 1920x1080 reference and cancels the display
            // scale. With bounds 3840 and SystemParameters 1920, the width is multiplied by 2 and
            // divided by 2, so it stays as designed.
            this.Width = this.Width * (thisScreen_Width / 1920) / screenWidthMagnification;
            this.Height = this.Height * (thisScreen_Height / 1080) / screenHeightMagnification;


            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

        }


        private void button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            // Only the button named btn_now yields true; any other button counts as a later
            // choice.
            returnValue = btn.Name == "btn_now";

            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lbl_Dialog_comment.Content = str_lbl_Dialog_comment;
            btn_now.Content = str_btn_now;
            btn_later.Content = str_btn_later;
            // Captions longer than 18 characters drop to FontSize 16.
            if (str_btn_now.Length > 18) { btn_now.FontSize = 16; }
            if (str_btn_later.Length > 18) { btn_later.FontSize = 16; }

        }
    }//end
}
