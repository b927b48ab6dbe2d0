using System;
using System.Net.Security;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace Evrania.Common
{
	/// <summary>
	/// Web utilities.
	/// </summary>
	public static class WebUtils
	{
		#region Certificate handling stuff

		/// <summary>
		/// This records whether the callback below is registered, so setting the property twice
		/// adds or removes it only once.
		/// </summary>
		private static bool _ignore;

		/// <summary>
		/// This accepts every server certificate; it is registered only while SSL errors are to be ignored.
		/// </summary>
		private static bool RemoteCertificateValidationCallback1(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return true;
		}

		/// <summary>
		/// Turn on/off the SSL certificate validation callback.
		/// </summary>
		public static bool IgnoreSslCertificateErrors
		{
			get
			{
				return _ignore;
			}
			set
			{
				if (value)
				{
					// Adding the same handler twice would register it twice, and one removal would
					// then leave a copy behind.
					if (!_ignore)
					{
						// disable
						ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback1);
						_ignore = true;
					}
				}
				else
				{
					if (_ignore)
					{
						// restore
						ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback1);
						_ignore = false;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Callback reporting download progress.
		/// </summary>
		/// <param name="totalSize"></param>
		/// <param name="downloaded"></param>
		public delegate void DownloadCallback(long totalSize, long downloaded);

		/// <summary>
		/// Download a file from the web.
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="saveLocation"></param>
		public static void DownloadFile(string uri, string saveLocation)
		{
			DownloadFile(uri, null, saveLocation);
		}

		/// <summary>
		/// Download a file from the web.
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="credential"></param>
		/// <param name="saveLocation"></param>
		public static void DownloadFile(string uri, NetworkCredential credential, string saveLocation)
		{
			WebRequest request = WebRequest.Create(uri);
			if (credential != null)
				request.Credentials = credential;
			
			// The response is created before the file, so a failed request does not leave an empty
			// file.
			WebResponse response = request.GetResponse();

			// File.Create truncates an existing file at saveLocation.
			using (FileStream fileStream = File.Create(saveLocation))
			{
				using (Stream responseStream = response.GetResponseStream())
				{
					StreamExtensions.CopyTo(responseStream, fileStream);
				}
			}
		}

		/// <summary>
		/// Download a file from the web.
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="destStream"></param>
		/// <param name="credential"></param>
		/// <param name="callback"></param>
		public static void DownloadFile(string uri, Stream destStream, NetworkCredential credential = null, DownloadCallback callback = null)
		{
			WebRequest request = WebRequest.Create(uri);
			if (credential != null)
				request.Credentials = credential;

			WebResponse response = request.GetResponse();
			
			// get content length for callback
			long totalSize = response.ContentLength;
			long downloaded = 0;

			// get source stream
			Byte[] buffer = new Byte[1024];
			using (Stream sourceStream = response.GetResponseStream())
			{
				Int64 bytesRead;
				// read from the input stream in 1024 byte chunks
				while ((bytesRead = sourceStream.Read(buffer, 0, 1024)) > 0)
				{
					downloaded += bytesRead;

					// write the data to the local file
					destStream.Write(buffer, 0, (Int32)bytesRead);

					// callback
					if (callback != null)
						callback(totalSize, downloaded);
				}
			}
		}

		/// <summary>
		/// Download a file as text.
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="encoding"></param>
		/// <param name="credential"></param>
		/// <returns></returns>
		public static string DownloadFileAsText(string uri, Encoding encoding = null, NetworkCredential credential = null)
		{
			if (encoding == null)
				encoding = Encoding.UTF8;

			MemoryStream memStream = new MemoryStream();

			DownloadFile(uri, memStream, credential);

			// GetBuffer returns the whole internal array, which may be larger than the data, so
			// only Length bytes are decoded.
			memStream.Position = 0;
			// Any byte order mark in the data is decoded as a character rather than skipped.
			return encoding.GetString(memStream.GetBuffer(), 0, (int)memStream.Length);
		}
	}
}
