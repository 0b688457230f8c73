/*
 * Dialog that takes one snapshot from a camera and hands back the image, or simply shows an image
 * already assigned through CapturedImage. The caller must set CamerasProperties before showing the
 * form, because Load reads the camera name from it. Capture starts on a helper thread that posts
 * back to the UI thread and then runs the camera support's Snapshot on another thread. Data and
 * exception events from the camera support are marshalled to the UI thread with BeginInvoke. Data
 * stores the image and closes with OK; an exception shows a message and closes.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PADeviceServiceCommon;

namespace VelbeTix
{
    public partial class frmCaptureImage : Form
    {
        #region Constructor
        
        public frmCaptureImage()
        {
            this.InitializeComponent();

            // Handle Right To Left layout
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft == true)
            {
                // Mirrors the form layout when the current culture reads right to left.
                this.RightToLeft = RightToLeft.Yes;
            }

            // Runs after InitializeComponent because it overwrites the texts the designer set,
            // using each control's Name as the resource key.
            this.UpdateLayoutResource();
            this.cCamerasProperties = null;
            this.imgCapturedImage = null;
        }

        #endregion

        #region Windows Forms Event Handlers

        private void frmCaptureImage_Load(object sender, EventArgs e)
        {
            // The camera name replaces any localized title set in the constructor.
            this.Text = this.cCamerasProperties.sCameraName;

            // When an image was assigned beforehand, no capture starts and the form only displays
            // that image.
            if(this.imgCapturedImage == null)
            {
                // This thread only calls CaptureImage, which posts itself back to the UI thread,
                // so the capture setup runs after Load returns.
                Thread thread = new Thread(new ThreadStart(this.CaptureImage));
                thread.Start();
            }
        }

        private void frmCaptureImage_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void frmCaptureImage_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        #endregion

        #region Private Methods for Form Controls Handling 

        private void UpdateLayoutResource()
        {
            ResourceManager LayoutResource = new ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            LayoutResource.IgnoreCase = false;
            try
            {
                // A missing key or resource set makes this line throw, and the empty catch keeps
                // the designer title.
                this.Text = LayoutResource.GetObject(this.Name).ToString();
            }
            catch
            {
            }

            try
            {
                // Both lookups share one try, so if the label lookup fails, the button also keeps
                // its designer text.
                this.lblCapturingImage.Text = LayoutResource.GetObject(this.lblCapturingImage.Name).ToString();
                this.btnCancel.Text = LayoutResource.GetObject(this.btnCancel.Name).ToString();
            }
            catch
            {
            }
        }

        #endregion

        #region Control Event Handlers

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // If it's an IP based camera abort it
            if (this.cIPBasedCameraSupport != null)
            {
                // The field stays null until CaptureImage has run, so cancelling before that point
                // only closes the form.
                this.cIPBasedCameraSupport.AbortSnapshot();
            }

            this.Close();
        }
        #endregion

        #region Supporting Methods

        /// <summary>
        /// Main Function for capturing images
        /// </summary>
        private void CaptureImage()
        {
            // If the calling thread is different from the thread that 
            // created the control, then use a method to set the value.
            if (this.InvokeRequired)
            {
                ThreadStart ThreadInvoker = new ThreadStart(this.CaptureImage);
                // BeginInvoke queues the call on the UI thread without blocking the helper thread,
                // which then ends.
                this.BeginInvoke(ThreadInvoker);
                return;
            }

            this.prgProgress.Style = ProgressBarStyle.Marquee;
            // Lets the form repaint so the marquee is visible before the snapshot objects are
            // created.
            Application.DoEvents();

            /* Do snapshot */
            this.cIPBasedCameraSupport = new CIPBasedCameraSupport(this.cCamerasProperties);
            // Both handlers are attached before the snapshot thread starts, so no event can fire
            // unobserved.
            this.cIPBasedCameraSupport.IPBasedCameraDataReceivedEvent += new DIPBasedCameraDataReceived(this.cIPBasedCameraSupport_IPBasedCameraDataReceivedEvent);
            this.cIPBasedCameraSupport.IPBasedCameraExceptionEvent += new DIPBasedCameraException(this.cIPBasedCameraSupport_IPBasedCameraExceptionEvent);
            // Snapshot runs on its own thread, so its events arrive off the UI thread and each
            // handler re-posts itself.
            Thread IPBasedCameraSupport_Thread = new Thread(new ThreadStart(this.cIPBasedCameraSupport.Snapshot));
            IPBasedCameraSupport_Thread.Start();
        }

        #endregion

        #region IP Based Camera Support Events

        /// <summary>
        /// Handle IP Based Camera Exception Event
        /// </summary>
        /// <param name="sCameraName">Camera name</param>
        /// <param name="enException">Exception type</param>
        /// <param name="sMessage">Message to be displayed</param>
        private void cIPBasedCameraSupport_IPBasedCameraExceptionEvent(string sCameraName, EIPBasedCameraExceptionType enException, string sMessage)
        {
            // If the calling thread is different from the thread that 
            // created the control, then use a method to set the value.
            if (InvokeRequired)
            {
                DIPBasedCameraException d = new DIPBasedCameraException(this.cIPBasedCameraSupport_IPBasedCameraExceptionEvent);
                this.BeginInvoke(d, new object[] { sCameraName, enException, sMessage });
                return;
            }

            this.prgProgress.Style = ProgressBarStyle.Continuous;

            switch (enException)
            {
                // An invalid URL shows a localized message from resources; every other exception
                // type shows the message passed with the event.
                case EIPBasedCameraExceptionType.IPBasedCameraSupportException_CameraURL_Invalid:
                    {
                        ResourceManager LayoutResource = new ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
                        LayoutResource.IgnoreCase = false;
                        MessageBox.Show(LayoutResource.GetObject("message_invalid_url").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
                default:
                    MessageBox.Show(sMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

            // The form closes after any exception. DialogResult is not set to OK here, so
            // CapturedImage stays null.
            this.Close();
        }

        /// <summary>
        /// Handle image data received event
        /// </summary>
        /// <param name="sCameraName">Camera name</param>
        /// <param name="streamData">Image data stream</param>        
        private void cIPBasedCameraSupport_IPBasedCameraDataReceivedEvent(string sCameraName, System.IO.MemoryStream streamData)
        {
            // If the calling thread is different from the thread that 
            // created the control, then use a method to set the value.
            if (this.InvokeRequired)
            {
                DIPBasedCameraDataReceived d = new DIPBasedCameraDataReceived(this.cIPBasedCameraSupport_IPBasedCameraDataReceivedEvent);
                BeginInvoke(d, new object[] { sCameraName, streamData });
                return;
            }

            // The image is decoded from the received stream; the caller reads it through
            // CapturedImage once the dialog returns OK.
            this.imgCapturedImage = System.Drawing.Image.FromStream(streamData);
            this.DialogResult = DialogResult.OK;
            this.Close();

        }

        #endregion
    }
}
