/*
 * Shows a progress bar that advances one step per timer tick and closes the form once StepCount
 * reaches MaxCount; with the designer's 1000 ms interval and the default MaxCount of 100, it
 * closes after about 100 seconds.
 */
using System;
using System.Windows.Forms;

namespace WinPrintSrv
{
    public partial class FrmStatus : Form
    {
        private int _MaxCount = 100;
        private int _StepCount = 0;

        public FrmStatus()
        {
            InitializeComponent();
        }
        public int MaxCount
        {
            set
            {
                _MaxCount = value;
                this.progressBar1.Maximum = _MaxCount;
            }

            get
            {
                return _MaxCount;
            }
        }
        public int StepCount
        {
            set
            {
                _StepCount = value;
                // Clamps the bar: a StepCount at or above Maximum shows Maximum, so counting past
                // the end does not make the ProgressBar throw.
                if (this.progressBar1.Maximum > _StepCount)
                    this.progressBar1.Value = _StepCount;
                else
                    this.progressBar1.Value = this.progressBar1.Maximum ;
            }

            get
            {
                return _StepCount;
            }
        }

        private void FrmStatus_Load(object sender, EventArgs e)
        {
            progressBar1.Minimum = 0;
            progressBar1.Step = 1;
            timer1.Enabled = true;
        }

        private void progressBar1_Click(object sender, EventArgs e)
        {

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.StepCount++;            
                // Compares with _MaxCount, not the bar's Maximum; the two match when set through
                // MaxCount.
                if (this.StepCount >= _MaxCount)
                    this.Close();
        }
    }
}
