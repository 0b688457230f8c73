/*
 * Builds a camera's snapshot URL from the template and other fields of a CCamerasProperties,
 * fetches it with HttpWebRequest, and reports the outcome only through events. Snapshot calls
 * GetURL first, then raises either IPBasedCameraDataReceivedEvent with the picture in a rewound
 * MemoryStream or IPBasedCameraExceptionEvent with a reason code. AbortSnapshot may run on another
 * thread: it sets bAborted and aborts whatever request webRequest holds, and from then on neither
 * event is raised. Nothing clears bAborted, so an aborted instance stays silent.
 */
using System;
using System.IO;
using System.Net;

namespace PADeviceServiceCommon
{
    public enum EIPBasedCameraExceptionType
    {
        IPBasedCameraSupportException_CameraURL_Invalid,
        IPBasedCameraSupportException_Snapshot_Failed
    };

    public delegate void DIPBasedCameraDataReceived(string sCameraName, MemoryStream streamData);
    public delegate void DIPBasedCameraException(string sCameraName, EIPBasedCameraExceptionType enException, string sMessage);

    /// <summary>
    /// Takes a snapshot from an IP camera over HTTP: the camera's URL template is filled from its
    /// properties and fetched with its credentials and proxy settings.
    /// </summary>
    public class CIPBasedCameraSupport
    {
        private CCamerasProperties cCamerasProperties;
        /// <summary>
        /// Shared between Snapshot and AbortSnapshot, which may run on different threads; volatile
        /// makes each write visible to the other thread.
        /// </summary>
        private volatile HttpWebRequest webRequest;
        private volatile bool bAborted;

        public event DIPBasedCameraDataReceived IPBasedCameraDataReceivedEvent;
        public event DIPBasedCameraException IPBasedCameraExceptionEvent;

        public CIPBasedCameraSupport(CCamerasProperties cCamerasPropertiesValue)
        {
            cCamerasProperties = cCamerasPropertiesValue;
        }

        /// <summary>
        /// Fills the placeholders of the URL template; false when the result is not a valid URL.
        /// Stored IP parts are zero-padded decimals, so each part is read as a number.
        /// </summary>
        public bool GetURL(ref string sURI)
        {
            string sIP = "";
            // A blank sIP replaces <IP> with nothing instead of failing.
            if (cCamerasProperties.sIP.Trim().Length > 0)
            {
                string[] sIPParts = cCamerasProperties.sIP.Trim().Split('.');
                byte byPart;
                for (int i = 0; i < sIPParts.Length; i++)
                {
                    if (!byte.TryParse(sIPParts[i].Trim(), out byPart))
                    {
                        return false;
                    }
                    sIP += (i > 0 ? "." : "") + byPart.ToString();
                }
            }
            sURI = cCamerasProperties.sURL.Trim()
                .Replace("<ServerName>", cCamerasProperties.sServerName.Trim())
                .Replace("<IP>", sIP)
                .Replace("<Port>", cCamerasProperties.usPortNumber.ToString())
                .Replace("<Domain>", cCamerasProperties.sDomain.Trim())
                .Replace("<UserName>", cCamerasProperties.sUserName.Trim())
                .Replace("<Password>", cCamerasProperties.sPassword.Trim())
                .Replace("<Channel>", cCamerasProperties.sChannel.Trim())
                .Replace("<Resolution>", cCamerasProperties.sResolution.Trim())
                .Replace("<Quality>", cCamerasProperties.sQuality.Trim());
            Uri uri;
            // Only absolute http or https URLs pass; sURI is already filled when this returns
            // false, so the caller can show it in the error.
            return Uri.TryCreate(sURI, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Fetches the picture and raises one of the two events, none once aborted.
        /// </summary>
        public void Snapshot()
        {
            string sURI = "";
            if (!GetURL(ref sURI))
            {
                RaiseException(EIPBasedCameraExceptionType.IPBasedCameraSupportException_CameraURL_Invalid, "Invalid URL: " + sURI);
                return;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sURI);
                request.Credentials = new NetworkCredential(cCamerasProperties.sUserName.Trim(), cCamerasProperties.sPassword, cCamerasProperties.sDomain.Trim());
                // A null proxy sends the request directly, without the system's default proxy.
                request.Proxy = null;
                if (cCamerasProperties.bUseProxy)
                {
                    // Entries may be separated by semicolons or line breaks, so "a;b" followed by
                    // a new line and "c" gives three entries.
                    request.Proxy = new WebProxy(cCamerasProperties.sProxyAddress.Trim(), cCamerasProperties.bBypassOnLocal,
                        cCamerasProperties.sBypassList.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                }
                // The request is stored before bAborted is checked: an abort that came earlier
                // stops here, and one that comes later aborts this request, whose failure
                // RaiseException then keeps silent.
                webRequest = request;
                if (bAborted)
                {
                    return;
                }
                MemoryStream streamData = new MemoryStream();
                using (WebResponse response = request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                {
                    // The whole response is buffered in memory; the stream goes to the handler and
                    // is not disposed here.
                    responseStream.CopyTo(streamData);
                }
                streamData.Position = 0;
                DIPBasedCameraDataReceived handler = IPBasedCameraDataReceivedEvent;
                if (!bAborted && handler != null)
                {
                    handler(cCamerasProperties.sCameraName, streamData);
                }
            }
            catch (Exception exception)
            {
                // Web errors and timeouts end here as Snapshot_Failed with the exception's
                // message.
                RaiseException(EIPBasedCameraExceptionType.IPBasedCameraSupportException_Snapshot_Failed, exception.Message);
            }
        }

        public void AbortSnapshot()
        {
            bAborted = true;
            HttpWebRequest request = webRequest;
            if (request != null)
            {
                request.Abort();
            }
        }

        private void RaiseException(EIPBasedCameraExceptionType enException, string sMessage)
        {
            DIPBasedCameraException handler = IPBasedCameraExceptionEvent;
            if (!bAborted && handler != null)
            {
                handler(cCamerasProperties.sCameraName, enException, sMessage);
            }
        }
    }
}
