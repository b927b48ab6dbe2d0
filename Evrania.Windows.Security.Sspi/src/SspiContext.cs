using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Evrania.Windows.Security.Sspi.Model;

namespace Evrania.Windows.Security.Sspi
{
    /// <summary>
    /// The client side of a Negotiate (SPNEGO) handshake under the current Windows identity (the
    /// impersonated one, when the thread impersonates). The constructor makes the first token;
    /// each server challenge goes to <see cref="ProcessSpnegoResponse"/>, which makes the next one.
    /// Every native failure throws; nothing is made up when secur32.dll cannot be reached.
    /// </summary>
    public class SspiContext : IDisposable
    {
        private const string Package = "Negotiate";

        private const int ContextRequirements = NativeMethods.ISC_REQ_ALLOCATE_MEMORY | NativeMethods.ISC_REQ_CONNECTION;

        private readonly string _user;
        private readonly string _targetName;
        private SecurityHandle _credential;
        private SecurityHandle _context;
        private byte[] _token;

        /// <param name="user">The user signing in; used in error messages only, the credentials are the thread's own.</param>
        /// <param name="realm">The server host the token is for, as discovery gives it ("host" or "host:port"), or a service principal name.</param>
        public SspiContext(string user, string realm)
        {
            _user = user;
            _targetName = GetTargetName(realm);

            long expiry;
            Check(NativeMethods.AcquireCredentialsHandle(null, Package, NativeMethods.SECPKG_CRED_OUTBOUND,
                IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref _credential, out expiry), "AcquireCredentialsHandle");
            try
            {
                Initialize(null);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The token to send next, or null when the last step gave none.
        /// </summary>
        public string TokenAsBase64 => _token == null ? null : Convert.ToBase64String(_token);

        /// <summary>
        /// Takes the server's challenge and makes the next token.
        /// </summary>
        /// <returns>True while the server must answer once more; false when the handshake is complete.</returns>
        public bool ProcessSpnegoResponse(SpnegoChallenge challenge)
        {
            return Initialize(challenge.Token);
        }

        private bool Initialize(byte[] input)
        {
            int bufferSize = Marshal.SizeOf(typeof(SecurityBuffer));
            IntPtr outputBuffer = Marshal.AllocHGlobal(bufferSize);
            IntPtr inputBuffer = IntPtr.Zero;
            IntPtr inputData = IntPtr.Zero;
            try
            {
                Marshal.StructureToPtr(new SecurityBuffer { Type = SecurityBufferType.Token }, outputBuffer, false);
                var output = new SecurityBufferDescription { Version = NativeMethods.SECBUFFER_VERSION, Count = 1, Buffers = outputBuffer };

                int result;
                int attributes;
                long expiry;
                if (input == null)
                {
                    result = NativeMethods.InitializeSecurityContext(ref _credential, IntPtr.Zero, _targetName, ContextRequirements, 0,
                        NativeMethods.SECURITY_NATIVE_DREP, IntPtr.Zero, 0, ref _context, ref output, out attributes, out expiry);
                }
                else
                {
                    inputData = Marshal.AllocHGlobal(input.Length);
                    Marshal.Copy(input, 0, inputData, input.Length);
                    inputBuffer = Marshal.AllocHGlobal(bufferSize);
                    Marshal.StructureToPtr(new SecurityBuffer { Size = input.Length, Type = SecurityBufferType.Token, Buffer = inputData }, inputBuffer, false);
                    var inputDescription = new SecurityBufferDescription { Version = NativeMethods.SECBUFFER_VERSION, Count = 1, Buffers = inputBuffer };

                    result = NativeMethods.InitializeSecurityContext(ref _credential, ref _context, _targetName, ContextRequirements, 0,
                        NativeMethods.SECURITY_NATIVE_DREP, ref inputDescription, 0, ref _context, ref output, out attributes, out expiry);
                }

                // SecurityStatus holds the codes as unsigned values.
                var status = (SecurityStatus)(uint)result;
                if (status == SecurityStatus.SEC_I_COMPLETE_NEEDED || status == SecurityStatus.SEC_I_COMPLETE_AND_CONTINUE)
                {
                    Check(NativeMethods.CompleteAuthToken(ref _context, ref output), "CompleteAuthToken");
                }

                var token = (SecurityBuffer)Marshal.PtrToStructure(outputBuffer, typeof(SecurityBuffer));
                _token = null;
                if (token.Buffer != IntPtr.Zero)
                {
                    if (token.Size > 0)
                    {
                        _token = new byte[token.Size];
                        Marshal.Copy(token.Buffer, _token, 0, token.Size);
                    }
                    NativeMethods.FreeContextBuffer(token.Buffer);
                }

                if (status != SecurityStatus.SEC_E_OK && status != SecurityStatus.SEC_I_CONTINUE_NEEDED
                    && status != SecurityStatus.SEC_I_COMPLETE_NEEDED && status != SecurityStatus.SEC_I_COMPLETE_AND_CONTINUE)
                {
                    Check(result, "InitializeSecurityContext");
                }
                return status == SecurityStatus.SEC_I_CONTINUE_NEEDED || status == SecurityStatus.SEC_I_COMPLETE_AND_CONTINUE;
            }
            finally
            {
                Marshal.FreeHGlobal(outputBuffer);
                if (inputBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(inputBuffer);
                if (inputData != IntPtr.Zero)
                    Marshal.FreeHGlobal(inputData);
            }
        }

        private void Check(int result, string call)
        {
            if (result != 0)
            {
                throw new Win32Exception(result, string.Format("{0} failed for user {1}, target {2}: {3}", call, _user, _targetName, (SecurityStatus)(uint)result));
            }
        }

        /// <summary>
        /// Kerberos names the target as the HTTP service on the host ("HTTP/host"); a name that
        /// already holds a service class is used as it is.
        /// </summary>
        private static string GetTargetName(string realm)
        {
            if (string.IsNullOrEmpty(realm) || realm.Contains("/"))
                return realm;
            int colon = realm.IndexOf(':');
            return "HTTP/" + (colon < 0 ? realm : realm.Substring(0, colon));
        }

        public void Dispose()
        {
            if (_context.IsSet)
            {
                NativeMethods.DeleteSecurityContext(ref _context);
                _context = default(SecurityHandle);
            }
            if (_credential.IsSet)
            {
                NativeMethods.FreeCredentialsHandle(ref _credential);
                _credential = default(SecurityHandle);
            }
        }
    }
}
