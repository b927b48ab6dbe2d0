namespace Evrania.Services.Windows.Service
{
    partial class WindowsService
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Service Designer
        
        private void InitializeComponent()
        {
            this.AutoLog = false;
            this.ServiceName = "Service1";
        }
        
        #endregion
    }
}
