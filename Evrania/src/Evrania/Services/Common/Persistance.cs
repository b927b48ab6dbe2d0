using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using Evrania.Services.Persistence;
using Evrania.Services.Persistence.Decoration;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Utility class to persist .NET objects to different data sources (i.e. binary and xml files, base64 strings, etc).
	/// </summary>
	public static class Persistance
	{
		#region Fields - General
		
		/// <summary>
        /// The binder class used to set up the version agnostic binary serialization.
		/// </summary>
        static SerializationBinder _versionAgnosticBinder;

        /// <summary>
        /// The BinaryFormatter used to deserialize (and potentially serialize) to version agnostic objects.
        /// </summary>
        static BinaryFormatter _versionAgnosticFormatter;

		#endregion

		#region Methods - Base64

        /// <summary>
        /// Serialize an object to a base64 string.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <returns>A base64 string.</returns>
        public static string Base64Serialize( object source )
        {
            return Base64Serialize( source, false, String.Empty );
        }

        /// <summary>
        /// Serialize an object to a base64 string.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="compressed">Set to true if you want a compressed base64 string.</param>
        /// <returns>A base64 string.</returns>
        public static string Base64Serialize( object source, bool compressed )
        {
            return Base64Serialize( source, compressed, String.Empty );
        }

        /// <summary>
        /// Serialize an object to a base64 string.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="compressed">Set to true if you want a compressed base64 string.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        /// <returns>A base64 string.</returns>
		public static string Base64Serialize( object source, bool compressed, string cryptokey )
        {
            return Convert.ToBase64String( BinarySerialize( source, compressed, cryptokey ) );
        }
		
        /// <summary>
        /// Serialize an object to a base64 string.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <returns>A base64 string.</returns>
        public static string UrlSerialize( object source )
        {
            return UrlSafe( Base64Serialize( source ) );
        }
		
        /// <summary>
        /// Serialize an object to a base64 string.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="compressed">Set to true if you want a compressed base64 string.</param>
        /// <returns>A base64 string.</returns>
        public static string UrlSerialize( object source, bool compressed )
        {
            return UrlSafe( Base64Serialize( source, compressed ) );
        }

        /// <summary>
        /// Serialize an object to a base64 string.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="compressed">Set to true if you want a compressed base64 string.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        /// <returns>A base64 string.</returns>
        public static string UrlSerialize( object source, bool compressed, string cryptokey )
        {
            return UrlSafe( Base64Serialize( source, compressed, cryptokey ) );
        }

        /// <summary>
        /// Makes the input base64 string safe to use in urls.
        /// </summary>
        /// <param name="base64">The base64 string to make url safe.</param>
        /// <returns>The url safe base64 string.</returns>
        private static string UrlSafe( string base64 )
        {
            // Only the two non-url characters change; '=' padding is kept. Example: "a+b/" becomes
            // "a-b_". UnUrlSafe reverses it.
            return base64.Replace( '+', '-' ).Replace( '/', '_' );
        }

		#endregion

		#region Methods - Binary 

        /// <summary>
        /// Serialize an object to a byte array.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <returns>A byte array of the serialized object.</returns>
        public static byte[] BinarySerialize( object source )
        {
            return BinarySerialize( source, false, String.Empty );
        }

        /// <summary>
        /// Serialize an object to a byte array.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="compressed">Set to true if you want a compressed byte array</param>
        /// <returns>A byte array of the serialized object</returns>
        public static byte[] BinarySerialize( object source, bool compressed )
        {
            return BinarySerialize( source, compressed, String.Empty );
        }

		/// <summary>
        /// Serialize an object to a byte array.
		/// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="compressed">Set to true if you want a compressed byte array</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
		/// <returns>A byte array of the serialized object</returns>
        public static byte[] BinarySerialize( object source, bool compressed, string cryptokey )
		{
            // Checked outside the try so the caller gets ArgumentNullException, not the wrapped
            // persistence exception.
            if ( source == null )
            {
                throw new ArgumentNullException( "source" );
            }
			
            try
            {
                using ( MemoryStream result = new MemoryStream() )
                {
                    // Build decoration list
					IEnumerable<IDecoration> decorations = new List<IDecoration> 
					{ 
						new CryptoDecoration( cryptokey ), 
						compressed ? new GZipDecoration() : null 
					};

                    // Create a stream wrapped up with the decorations defined above
					using( Stream stream = DecoratedStream.DecorateForWrite(result, decorations) )
                    {
                        // Do the binary serialization
						BinaryFormatter formatter = VersionAgnosticFormatter;
						formatter.Serialize(stream, source);
						// Flush alone does not finish the compressed output; the decorated stream
						// must be disposed at the end of this using block for that.
						stream.Flush();
					}
					
					// Read only after the decorated stream is disposed so the buffer holds the
					// finished output; MemoryStream.ToArray still works once the stream is closed.
					return result.ToArray();
				}
			}
			catch(Exception ex)
			{
                // Any failure, including in the decorations, surfaces as this one exception type
                // with the cause kept as inner.
                throw new PersistanceSerialisationException("failed to serialise", ex);
			}
		}
		
        /// <summary>
        /// Deserialize to an object from a base64 string.
        /// </summary>
        /// <param name="source">The base64 string to deserialize.</param>
        /// <returns>The deserialized object</returns>
        public static object Base64Deserialize( string source )
        {
            return Base64Deserialize( source, false, String.Empty );
        }

        /// <summary>
        /// Deserialize to an object from a base64 string.
        /// </summary>
        /// <param name="source">The base64 string to deserialize.</param>
        /// <param name="compressed">Set to true if the input is compressed.</param>
        /// <returns>The deserialized object.</returns>
        public static object Base64Deserialize( string source, bool compressed )
        {
            return Base64Deserialize( source, compressed, String.Empty );
        }

        /// <summary>
        /// Deserialize to an object from a base64 string.
        /// </summary>
        /// <param name="source">The base64 string to deserialize.</param>
        /// <param name="compressed">Set to true if the input is compressed.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        /// <returns>The deserialized object.</returns>
		public static object Base64Deserialize( string source, bool compressed, string cryptokey )
        {
            // Bad base64 throws FormatException here, before and outside the wrapping in
            // BinaryDeserialize.
            return BinaryDeserialize( Convert.FromBase64String( source ), compressed, cryptokey );
        }
		
        /// <summary>
        /// Deserialize to an object from a url base64 string.
        /// </summary>
        /// <param name="source">The base64 string to deserialize.</param>
        /// <returns>The deserialized object.</returns>
        public static object UrlDeserialize( string source )
        {
            return Base64Deserialize( UnUrlSafe( source ) );
        }
        
        /// <summary>
        /// Deserialize to an object from a url base64 string.
        /// </summary>
        /// <param name="source">The base64 string to deserialize.</param>
        /// <param name="compressed">Set to true if the input is compressed.</param>
        /// <returns>The deserialized object.</returns>
        public static object UrlDeserialize( string source, bool compressed )
        {
            return Base64Deserialize( UnUrlSafe( source ), compressed );
        }

        /// <summary>
        /// Deserialize to an object from a base64 string.
        /// </summary>
        /// <param name="source">The base64 string to deserialize.</param>
        /// <param name="compressed">Set to true if the input is compressed.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        /// <returns>The deserialized object.</returns>
		public static object UrlDeserialize( string source, bool compressed, string cryptokey )
        {
            return Base64Deserialize( UnUrlSafe( source ), compressed, cryptokey );
        }
		
        /// <summary>
        /// Makes the base64 url safe string, regular base64.
        /// </summary>
        /// <param name="base64">The base64 string to make regular base64.</param>
        /// <returns>The regular base64 string.</returns>
        private static string UnUrlSafe( string base64 )
        {
            // Exact inverse of UrlSafe; the compressed flag and key must match the ones used to
            // serialize.
            return base64.Replace( '-', '+' ).Replace( '_', '/' );
        }

		#endregion

		#region Methods - Stream Binary

        /// <summary>
        /// Deserialize to an object from a byte array.
        /// </summary>
        /// <param name="source">The byte array to deserialize.</param>
        /// <returns>The deserialized object.</returns>
		public static object BinaryDeserialize( byte[] source )
        {
            return BinaryDeserialize( source, false, String.Empty );
        }

        /// <summary>
        /// Deserialize to an object from a byte array.
        /// </summary>
        /// <param name="source">The byte array to deserialize.</param>
        /// <param name="compressed">Set to true if the input is compressed.</param>
        /// <returns>The deserialized object.</returns>
        public static object BinaryDeserialize( byte[] source, bool compressed )
        {
            return BinaryDeserialize( source, compressed, String.Empty );
        }

        /// <summary>
        /// Deserialize to an object from a byte array.
        /// </summary>
        /// <param name="source">The byte array to deserialize.</param>
        /// <param name="compressed">Set to true if the input is compressed.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        /// <returns>The deserialized object.</returns>
        public static object BinaryDeserialize( byte[] source, bool compressed, string cryptokey )
		{
            if ( source == null )
            {
                throw new ArgumentNullException( "source" );
            }
			
            try
            {
                Stream rawStream = new MemoryStream( source );

                // Must mirror the list in BinarySerialize, in order and in the compressed flag, or
                // the data cannot be read back.
                IDecoration[] decorations = new IDecoration[]
                {
					new CryptoDecoration( cryptokey ), 
					compressed ? new GZipDecoration() : null 
				};
				
				// Create a stream wrapped up with the decorations defined above
                using ( Stream stream = DecoratedStream.DecorateForRead(rawStream, decorations) )
				{
					// Do the binary deserialization
					BinaryFormatter formatter = VersionAgnosticFormatter;
					return formatter.Deserialize(stream);
				}
			}
			catch(Exception ex)
			{
                // Wrong key, wrong compressed flag and corrupt data all end up as this exception.
                throw new PersistanceDeserialisationException("failed to deserialise",ex);
			}
		}

        /// <summary>
        /// Deserialize to an object from a stream.
        /// </summary>
        /// <param name="s">The stream to deserialize.</param>
        /// <returns>The deserialized object.</returns>
        public static object BinaryDeserialize( Stream s )
        {
            // No decorations and no exception wrapping here; the stream is read from its current
            // position.
            BinaryFormatter formatter = VersionAgnosticFormatter;
            return formatter.Deserialize(s);
        }
					
		#endregion

		#region Methods - File Binary

        /// <summary>
        /// Serializes the object to a binary file.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="path">The path where or what file path to serialize the object to.</param>
		public static void SaveToFile( object source, string path )
		{		
            SaveToFile( source, path, String.Empty );
		}

        /// <summary>
        /// Serializes the object to a binary file.
        /// </summary>
        /// <param name="source">The object to serialize.</param>
        /// <param name="path">The path where or what file path to serialize the object to.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        public static void SaveToFile(object source, string path, string cryptokey)
        {
            // Always compressed; LoadFromFile always decompresses, so files from this pair must
            // not be mixed with the uncompressed file methods.
            File.WriteAllBytes(path, BinarySerialize(source, true, cryptokey));
        }

        /// <summary>
        /// Deserialize an object from a file.
        /// </summary>
        /// <param name="path">The path to the file which to deserialize.</param>
        /// <returns>The deserialized object.</returns>
        public static object LoadFromFile( string path )
        {
            return LoadFromFile( path, String.Empty );
        }

        /// <summary>
        /// Deserialize an object from a file.
        /// </summary>
        /// <param name="path">The path to the file which to deserialize.</param>
        /// <param name="cryptokey">The string key used to encrypt the object.</param>
        /// <returns>The deserialized object.</returns>
		public static object LoadFromFile( string path, string cryptokey )
		{
            if ( StringUtils.IsNullOrBlank( path ) )
            {
                throw new ArgumentNullException( "path" );
            }
			
            if ( !File.Exists( path ) )
            {
                // The path is passed as the exception message.
                throw new FileNotFoundException( path );
            }
			
			return BinaryDeserialize( File.ReadAllBytes( path ), true, cryptokey );
		}
		#endregion

		#region Methods - XML

        /// <summary>
        /// Serializes an object to a xml string.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="obj">The instance of the object which should be serialized.</param>
        /// <returns>The serialized object as a xml string.</returns>
        public static string XmlSerialize<T>( T obj )
        {
            return XmlSerialize<T>( obj, false, false );
        }

        /// <summary>
        /// Serializes an object to a xml string.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="obj">The instance of the object which should be serialized.</param>
        /// <param name="noNamespaces">Set to true to use 0 length namespaces.</param>
        /// <returns>The serialized object as a xml string.</returns>
        public static string XmlSerialize<T>( T obj, bool noNamespaces )
        {
            return XmlSerialize<T>( obj, noNamespaces, false );
        }

        /// <summary>
        /// Serializes an object to a xml string.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="obj">The instance of the object which should be serialized.</param>
        /// <param name="noNamespaces">Set to true to use 0 length namespaces.</param>
        /// <param name="asFragment">Set to true to create fragment xml from the output.</param>
        /// <returns>The serialized object as a xml string.</returns>
        public static string XmlSerialize<T>( T obj, bool noNamespaces, bool asFragment )
        {
			string result;
			
			using ( MemoryStream ms = new MemoryStream() )
			{
                XmlSerialize<T>( ms, obj, noNamespaces, asFragment );
				// Rewind so the reader starts at the first byte the writer produced.
				ms.Position = 0;
				
				using ( TextReader sr = new StreamReader( ms ) )
				{
					result = sr.ReadToEnd();
				}
			}

            return result;
        }

        /// <summary>
        /// Serializes an object to a xml binary stream.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="s">The stream to write the serialized object to.</param>
        /// <param name="obj">The instance of the object which should be serialized.</param>
        /// <param name="noNamespaces">Set to true to use 0 length namespaces.</param>
        /// <param name="asFragment">Set to true to create fragment xml from the output.</param>
        public static void XmlSerialize<T>( Stream s, T obj, bool noNamespaces, bool asFragment )
        {
            // Built from the runtime type, not T, so a derived instance is written with all its
            // members; a null obj throws before anything is written.
            XmlSerializer serialiser = new XmlSerializer( obj.GetType() );

            XmlWriterSettings settings = new XmlWriterSettings();
            // Fragment output only drops the XML declaration; the writer still indents.
            settings.OmitXmlDeclaration = asFragment;
            settings.Indent = true;

            using ( var xmlwriter = XmlWriter.Create( s, settings ) )
            {
                if ( noNamespaces )
                {
                    var namespaces = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops the serializer from
                    // adding its default xsi and xsd declarations.
                    namespaces.Add( "", "" );
                    serialiser.Serialize( xmlwriter, obj, namespaces );
                }
                else
                {
                    serialiser.Serialize( xmlwriter, obj );
                }
            }			
		}

        /// <summary>
        /// Serializes an object to a file.
        /// </summary>
        /// <typeparam name="T">The type of the serialized object.</typeparam>
        /// <param name="obj">The instance of the object which should be serialized.</param>
        /// <param name="fileName">The file path to create and write the serialized object into.</param>
        /// <param name="noNamespaces">Set to true to use 0 length namespaces.</param>
        /// <param name="asFragment">Set to true to create fragment xml from the output.</param>
        public static void XmlSerialize<T>( T obj, string fileName, bool noNamespaces, bool asFragment )
        {
            using ( Stream s = File.Create( fileName ) )
            {
                XmlSerialize<T>( s, obj, noNamespaces, asFragment );
            }			
		}

        /// <summary>
        /// Deserializes a stream containing a xml binary stream to the defined type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize the xml to.</typeparam>
        /// <param name="s">The stream to deserialize from.</param>
        /// <returns>An instance of the serialized type.</returns>
        public static T XmlDeserialize<T>( Stream s )
        {
            XmlSerializer serialiser = new XmlSerializer( typeof( T ) );
            object result = serialiser.Deserialize( s );
            return (T)result;			
		}

        /// <summary>
        /// Deserializes a xml string to a defined object type.
        /// </summary>
        /// <typeparam name="T">The type of object in the xml.</typeparam>
        /// <param name="content">The xml content to deserialize in.</param>
        /// <returns>An instance of the deserialized type.</returns>
        public static T XmlDeserialize<T>( string content )
        {
            using ( MemoryStream rawStream = new MemoryStream() )
            {
                // The string is encoded as UTF-8, so an XML declaration naming another encoding
                // does not match the bytes.
                byte[] rawBytes = Encoding.UTF8.GetBytes( content );
                rawStream.Write( rawBytes, 0, rawBytes.Length );
                rawStream.Position = 0;

                return XmlDeserialize<T>( rawStream );
            }
        }

        /// <summary>
        /// Deserialize xml from a file, based on a defined type.
        /// </summary>
        /// <typeparam name="TObjectType">The type to deserialize the xml to.</typeparam>
        /// <param name="fileName">The file to deserialize the xml from.</param>
        /// <returns>An instance of the deserialized type.</returns>
		public static TObjectType XmlDeserializeFromFile<TObjectType>(string fileName)
		{
			return XmlDeserializeFromFile<TObjectType>(fileName, null);
		}
		
        /// <summary>
        /// Deserialize xml from a file, based on a defined type and cryptography key.
        /// </summary>
        /// <typeparam name="TObjectType">The type to deserialize the xml to.</typeparam>
        /// <param name="fileName">The file to deserialize the xml from.</param>
        /// <param name="cryptoKey">The key to use to decrypt the xml binary stream.</param>
        /// <returns>An instance of the deserialized type.</returns>
        public static TObjectType XmlDeserializeFromFile<TObjectType>( string fileName, string cryptoKey )
		{
			XmlSerializer serialiser = new XmlSerializer( typeof( TObjectType ) );
			
			using ( var fileStream = new FileStream( fileName, FileMode.Open, FileAccess.Read ) )
			{
				// Reads the file through the crypto decoration, so the file must have been written
				// through the same decoration and key.
				var stream = DecoratedStream.DecorateForRead(fileStream, new CryptoDecoration(cryptoKey));
				return (TObjectType)serialiser.Deserialize(stream);
			}
		}

		#endregion

		#region Methods - File Binary (BinaryFormatter)

        /// <summary>
        /// Binary serializes an object to a file.
        /// </summary>
        /// <param name="obj">The instance of the object to serialize.</param>
        /// <param name="fileName">The file path to write the serialized object to.</param>
        public static void BinarySerializeToFile( object obj, string fileName )
		{
			using ( Stream s = new FileStream( fileName, FileMode.Create ) )
			{
                // Uses a new default BinaryFormatter, not the shared one, so no custom binder or
                // assembly style applies when writing.
                IFormatter serialiser = new BinaryFormatter();
                serialiser.Serialize( s, obj );
            }
        }

        /// <summary>
        /// Uses the binary formatter to binary serialize an object.
        /// </summary>
        /// <param name="s">The stream to target the binary serialization to.</param>
        /// <param name="obj">The object to serialize.</param>
        public static void BinarySerialize(Stream s, object obj)
        {
            BinaryFormatter formatter = VersionAgnosticFormatter;
            formatter.Serialize(s, obj);
        }

        /// <summary>
        /// Deserializes an object from a file using the <see cref="BinaryFormatter"/>.
        /// </summary>
        /// <param name="fileName">The file path to a binary serialized file.</param>
        /// <returns>The deserialized object.</returns>
		public static object BinaryDeserializeFromFile( string fileName )
		{
			using ( Stream s = new FileStream( fileName, FileMode.Open ) )
			{
                // Reads with the shared formatter and its binder, unlike BinarySerializeToFile.
                IFormatter serialiser = VersionAgnosticFormatter;
                return serialiser.Deserialize( s );
			}
		}
		
        /// <summary>
        /// Gets the version agnostic binder used by the binary formatter.
        /// </summary>
        private static SerializationBinder VersionAgnosticBinder
        {
            get
            {
                // Created on first use and then reused for every later call.
                return _versionAgnosticBinder ?? (_versionAgnosticBinder = new VersionAgnosticBinder());
            }
        }

        /// <summary>
        /// The binary formatter used to binary serialize and deserialize objects.
        /// </summary>
        private static BinaryFormatter VersionAgnosticFormatter
        {
            get
            {
                // Built once on first use and then shared by every binary method that asks for it.
                if (_versionAgnosticFormatter == null)
                {
                    _versionAgnosticFormatter = new BinaryFormatter();
                    _versionAgnosticFormatter.FilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                    // Simple style writes assembly names without version details; the binder then
                    // handles type lookup on read.
                    _versionAgnosticFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    _versionAgnosticFormatter.Binder = VersionAgnosticBinder;
                }

                return _versionAgnosticFormatter;
            }			
		}		
		#endregion
	}
}
