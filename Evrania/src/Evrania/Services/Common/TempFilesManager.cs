using System;
using System.IO;
using System.Globalization;
using System.Threading;

namespace Evrania.Services.Common
{
	/// <summary>
	/// This class provides a temporary working directory.
	/// </summary>
	public static class TempFilesManager
	{
		private const int Lifetime = 600; // in seconds - how long to keep temp files for
		private const string TempFilePrefix = "TFM";
		private const string TempDirName = "Evrania$Temp";
		private const int CleanupThreshhold = 100;

		/// <summary>
		/// Gets or sets the temp folder path. By default, this is the 
		/// system temp folder, but any path can be specified as the temp folder.
		/// </summary>
		private static string _dirFullName;

		private static int _tempFilesRequested;

		static TempFilesManager()
		{
			// consider making this user-isolated via System.Environment.SpecialFolder.Personal, that is
			// "c:\documents and settings\[user]\My Documents\Evrania$Temp", but temp folder is accepteble for a while
			// when temp is/should be different on per user-basis, a potential name collision can occur. GUID
			// will fix it, however it will make test more difficult to implement. May be in the future...
			_dirFullName = Path.Combine( Path.GetTempPath(), TempDirName );

			_tempFilesRequested = 0;

			RunCleanupThread();
		}

		/// <summary>
		/// Sets the temp folder path.
		/// This means that all future file test files will be stored in folder specified.
		/// </summary>
		public static void SetTempFolder( string folderPath )
		{
			if ( !Directory.Exists( folderPath ) )
			{
				throw new DirectoryNotFoundException( "temp directory not found" );
			}

			_dirFullName = folderPath;

			CleanupTempFolder( TimeSpan.FromSeconds( 1 ) );
		}

		#region Private

		private static void RunCleanupThread()
		{
			Thread thread = new Thread( CleanupThread ) { IsBackground = true };
			thread.Start();
		}

		private static void CleanupThread()
		{
			while ( true )
			{
				CleanupTempFolder( TimeSpan.FromSeconds( Lifetime ) );

				Thread.Sleep( TimeSpan.FromSeconds( Lifetime ) );
			}
		}

		private static DateTime GetCreationDate( string fileName )
		{
			string[] parts = fileName.Split( '-' );

			if ( parts.Length > 1 )
			{
				try
				{
					string ds = parts[ 1 ];

					// file name never has .txt, but name with extension
					// is being parsed sucessfully anyway
					int i = ds.LastIndexOf( '.' );

					if ( i != -1 )
					{
						ds = ds.Substring( 0, i );
					}

					return TimeUtils.ParseIso8601( ds );
				}
				catch ( FormatException ) { }
			}

			return DateTime.Now;
		}

		public static void ForceCleanup()
		{
			CleanupTempFolder( TimeSpan.FromSeconds( 1 ) );
		}

		private static void CleanupTempFolder( TimeSpan maxAge )
		{
			if ( Directory.Exists( _dirFullName ) )
			{
				DateTime now = DateTime.Now;

				foreach ( string filePath in Directory.GetFiles( _dirFullName, "TFM*" ) )
				{
					DateTime created = GetCreationDate( Path.GetFileName( filePath ) );

					if ( ( now - created ) > maxAge )
					{
						try
						{
							File.Delete( filePath );
						}
						catch ( Exception ) { } // file might be in use
					}
				}
			}
		}

		#endregion Private

		/// <summary>
		/// Returns a unique temporary file name stored in the temp directory.
		/// </summary>
		/// <param name="extension">The file extension.</param>
		public static string GetTempFileName( string extension )
		{
			if ( !String.IsNullOrEmpty( extension ) )
			{
				if ( !extension.StartsWith( "." ) )
				{
					extension = "." + extension;
				}

				if ( !Directory.Exists( _dirFullName ) )
				{
					Directory.CreateDirectory( _dirFullName );
				}

				// cleanup every CleanupThreshhold-th file requested
				int tempFilesRequested = Interlocked.Increment( ref _tempFilesRequested );
				if ( tempFilesRequested % CleanupThreshhold == 0 )
				{
					CleanupTempFolder( TimeSpan.FromSeconds( Lifetime ) );
				}

				string file;
				int i = 0;

				// ensure file name uniqueness
				do
				{
					file = Path.Combine( _dirFullName,
						TempFilePrefix + "-" + TimeUtils.GetTerseIso8601( DateTime.Now, false ) +
						"-" + tempFilesRequested.ToString( CultureInfo.InvariantCulture ) +
						( i == 0 ? "" : "-" + i.ToString( CultureInfo.InvariantCulture ) ) + extension );

					i++;
				}
				while ( File.Exists( file ) );

				return file;
			}

			throw new ArgumentException( "Extension cannot be null or empty" );
		}

		/// <summary>
		/// Returns a unique temporary file name stored in the temp directory.
		/// </summary>
		public static string GetTempFileName()
		{
			return GetTempFileName( ".tmp" );
		}
	}
}
