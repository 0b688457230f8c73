/*
 * Drives the camera properties form through its controls to add, edit and delete cameras, reads
 * back the cameras file the form writes, and checks snapshots against a small HTTP camera served
 * on loopback. Each test starts from no settings files and a freshly shown form. Each test ends by
 * closing every open form and deleting the files again. Dialogs the form raises are handled by the
 * modals helper, and its recorded messages are what the tests compare. Each test queues an answer
 * before the step expected to raise a dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PADeviceServiceCommon;
using VelbeTix;
using Xunit;
using static Tests.FormDriver;

namespace Tests
{
    public class CameraTests : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so the modals helper exists before
        /// the form is built and shown; it is disposed only after the forms are closed.
        /// </summary>
        readonly Modals modals = new Modals();
        readonly frmCamerasProperties form;

        public CameraTests()
        {
            // Clears settings left by an earlier test so the form starts with no cameras; Dispose
            // repeats it so the next test starts the same way.
            DeleteSettingsFiles();
            form = new frmCamerasProperties();
            form.Show();
        }

        public void Dispose()
        {
            // Copied to an array first, because closing a form removes it from
            // Application.OpenForms and changing that collection while enumerating it throws.
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                open.Close();
            modals.Dispose();
            DeleteSettingsFiles();
        }

        /// <summary>
        /// Reads the cameras file from the application folder through the service's common code. A
        /// failed read fails the test with the error text, and the concatenation turns a null error
        /// into empty text.
        /// </summary>
        static CCamerasProperties[] Cameras()
        {
            var list = new CARRAYLIST();
            object error = null;
            Assert.True(new CServiceCommon().ReadCamerasPropertiesFile(Application.StartupPath, list, ref error), "" + error);
            return list.ReadAll().Cast<CCamerasProperties>().ToArray();
        }

        /// <summary>
        /// Clicks btnAdd, fills every field, and clicks btnAdd again to commit. The edit step uses
        /// the same two-press pattern with btnEdit.
        /// </summary>
        void AddCamera(string name, string url, int port = 80)
        {
            Click(form, "btnAdd");
            Get<TextBox>(form, "txtCameraName").Text = name;
            // The masked field takes the zero-padded dotted form, which is also what the file
            // keeps, as the sIP assertion in the first test checks.
            Get<MaskedTextBox>(form, "mtxIP").Text = "127.000.000.001";
            Get<MaskedTextBox>(form, "mtxPortNumber").Text = port.ToString();
            Get<TextBox>(form, "txtUserName").Text = "admin";
            Get<TextBox>(form, "txtPassword").Text = "secret";
            Get<TextBox>(form, "txtResolution").Text = "640x480";
            Get<TextBox>(form, "txtURL").Text = url;
            Click(form, "btnAdd");
        }

        void ClickSnapshotCell(string camera)
        {
            var grid = Get<DataGridView>(form, "grdCameraProperty");
            // Single throws unless exactly one row carries that name, so a missing or duplicated
            // camera fails here.
            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells["CameraName"].Value, camera)).Index;
            // Invokes the grid's handler directly with the CaptureImage column index and the found
            // row, rather than clicking the cell.
            Call(form, "grdCameraProperty_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns["CaptureImage"].Index, row));
        }

        /// <summary>
        /// An HTTP camera on 127.0.0.1: a request without Basic credentials gets a challenge, one
        /// with them is noted as "user:password path" and answered with the body from respond.
        /// </summary>
        sealed class Camera : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which Port reads back once Start has bound
            /// it.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Written on the accept thread and read by the tests, so both sides lock the list.
            /// </summary>
            public readonly List<string> Requests = new List<string>();

            public Camera(Func<byte[]> respond)
            {
                listener.Start();
                // Serves one connection at a time on a background thread, so the thread cannot
                // keep the process alive. Stop in Dispose makes AcceptTcpClient throw, and the
                // catch then ends the loop.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (var client = listener.AcceptTcpClient())
                                Answer(client.GetStream(), respond);
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

            void Answer(NetworkStream stream, Func<byte[]> respond)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // The request line is method, path and version, so element 1 is the path with its
                // query string. Headers are then read up to the blank line that ends them.
                string path = reader.ReadLine().Split(' ')[1], credentials = null, line;
                while ((line = reader.ReadLine()) != "")
                    if (line.StartsWith("Authorization: Basic "))
                        credentials = Encoding.ASCII.GetString(Convert.FromBase64String(line.Substring(21)));
                byte[] body = new byte[0];
                // Starts as a 401 challenge with an empty body. Only a request carrying
                // credentials is recorded and answered with 200 and the body from respond.
                string head = "HTTP/1.0 401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"camera\"";
                if (credentials != null)
                {
                    lock (Requests) Requests.Add(credentials + " " + path);
                    // respond runs on the accept thread; in the cancel test it blocks, holding
                    // this connection open until released.
                    body = respond();
                    head = "HTTP/1.0 200 OK\r\nContent-Type: image/png";
                }
                // Content-Length and Connection: close tell the client where the body ends. The
                // using in the accept loop then closes the socket.
                byte[] header = Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(header, 0, header.Length);
                stream.Write(body, 0, body.Length);
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }

        [Fact]
        public void CamerasAreAddedEditedAndDeletedAndADuplicateNameIsRefused()
        {
            // The placeholders are stored as typed, not expanded, as the sURL assertion below
            // checks.
            AddCamera("Gate camera", "http://<IP>:<Port>/snap.jpg");
            // OK is queued for the duplicate-name message that the next add raises.
            modals.Answer(DialogResult.OK);
            // The name differs only in letter case and is still refused, so the file keeps one
            // camera.
            AddCamera("GATE CAMERA", "http://<IP>:<Port>/other.jpg", 81);
            Click(form, "btnClose");
            var camera = Cameras().Single();
            Assert.Equal(new[] { "Camera name already exists." }, modals.Messages);
            Assert.Equal("127.000.000.001", camera.sIP);
            Assert.True(camera.bUseIPAddress);
            Assert.Equal("http://<IP>:<Port>/snap.jpg", camera.sURL);

            // Select the row, press Edit to load it, change one field, and press Edit again to
            // save.
            SelectRow(Get<DataGridView>(form, "grdCameraProperty"), "CameraName", "Gate camera");
            Click(form, "btnEdit");
            Get<TextBox>(form, "txtUserName").Text = "operator";
            Click(form, "btnEdit");
            Assert.Equal("operator", Cameras().Single().sUserName);

            // Yes answers the delete confirmation that the click below raises.
            modals.Answer(DialogResult.Yes);
            SelectRow(Get<DataGridView>(form, "grdCameraProperty"), "CameraName", "Gate camera");
            Click(form, "btnDelete");
            Assert.Empty(Cameras());
            Assert.Equal("Delete the selected cameras?", modals.Messages.Last());
        }

        [Fact]
        public void SnapshotOfAnHttpCameraOpensTheViewerWithTheImage()
        {
            // A 40x30 PNG is the camera's body, so the viewer's image size proves the bytes were
            // fetched and decoded.
            var picture = new MemoryStream();
            using (var bitmap = new Bitmap(40, 30))
                bitmap.Save(picture, ImageFormat.Png);
            using (var camera = new Camera(() => picture.ToArray()))
            {
                AddCamera("Gate camera", "http://<IP>:<Port>/snap.png?res=<Resolution>", camera.Port);
                Size shown = Size.Empty;
                // When the viewer appears with its image set, records the image size and closes
                // the viewer. The second lambda is the readiness check.
                modals.Then<frmCaptureImage>(viewer => { shown = viewer.CapturedImage.Size; viewer.Close(); }, viewer => viewer.CapturedImage != null);
                ClickSnapshotCell("Gate camera");
                // Polls until the queued viewer handler has run.
                Assert.True(Wait.Until(() => modals.Done), "no viewer");
                Assert.Equal(new Size(40, 30), shown);
                // Only requests with credentials are recorded, so any 401 round trip does not show
                // here. <Resolution> was filled with the resolution field's value.
                lock (camera.Requests) Assert.Equal(new[] { "admin:secret /snap.png?res=640x480" }, camera.Requests);
                Assert.Empty(modals.Messages);
            }
        }

        [Fact]
        public void SnapshotOfACameraWithAnInvalidUrlShowsItsMessage()
        {
            // The unknown placeholder leaves a URL that the form rejects with "Invalid URL.".
            AddCamera("Gate camera", "http://<Bogus>/snap.jpg");
            modals.Answer(DialogResult.OK);
            ClickSnapshotCell("Gate camera");
            Assert.True(Wait.Until(() => modals.Done), "no message");
            Assert.Equal(new[] { "Invalid URL." }, modals.Messages);
            // No capture form may remain open after the message.
            Assert.True(Wait.Until(() => !Application.OpenForms.OfType<frmCaptureImage>().Any()));
        }

        [Fact]
        public void CancelledSnapshotShowsNothing()
        {
            // Holds the camera's reply, up to 5 s, so the capture is still waiting when cancel is
            // pressed.
            var release = new ManualResetEvent(false);
            using (var camera = new Camera(() => { release.WaitOne(5000); return new byte[0]; }))
            {
                AddCamera("Gate camera", "http://<IP>:<Port>/snap.png", camera.Port);
                // Cancel is pressed only once the camera has recorded the request, so it
                // interrupts a live download.
                modals.Then<frmCaptureImage>(capture => Click(capture, "btnCancel"), capture => { lock (camera.Requests) return camera.Requests.Count == 1; });
                ClickSnapshotCell("Gate camera");
                Assert.True(Wait.Until(() => modals.Done), "no request");
                // Lets the camera answer after the cancel.
                release.Set();
                // A condition that never holds makes this a half-second pause, time for a late
                // reply to show a message or a viewer.
                Wait.Until(() => false, 500);
                Assert.Empty(modals.Messages);
                Assert.Empty(Application.OpenForms.OfType<frmCaptureImage>());
            }
        }

        [Fact]
        public void CamerasFileThatCannotBeReadIsKeptOnDeleteAndAdd()
        {
            AddCamera("Gate camera", "http://<IP>:<Port>/snap.jpg");
            // Makes the cameras file unreadable and keeps its text, which must survive both the
            // delete and the add below.
            string text = BreakSettingsFile("CamerasProperties");
            // Answers are chained: Yes for the delete confirmation, then OK for each of the two
            // messages that follow.
            modals.Answer(DialogResult.Yes).Answer(DialogResult.OK).Answer(DialogResult.OK);
            SelectRow(Get<DataGridView>(form, "grdCameraProperty"), "CameraName", "Gate camera");
            Click(form, "btnDelete");
            AddCamera("Yard camera", "http://<IP>:<Port>/snap.jpg", 81);
            Assert.Equal(text, SettingsFileText("CamerasProperties"));
        }
    }
}
