/*
 * Converts between SecureString and plain strings, and compares two SecureStrings through
 * unmanaged BSTR copies.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace KeyDepotConverter
{
    internal class SecureStringUtil
    {
        /// <summary>
        /// Returns null for null, empty or whitespace input; the result is left writable.
        /// </summary>
        public static SecureString ToSecureString(string Source)
        {
            if (string.IsNullOrWhiteSpace(Source))
                return null;
            else
            {
                var result = new SecureString();
                foreach (var c in Source.ToCharArray())
                    result.AppendChar(c);
                return result;
            }
        }

        /// <summary>
        /// Copies the value into a BSTR, builds a managed string from it, and frees the BSTR in
        /// finally even if the conversion throws.
        /// </summary>
        public static string SecureStringToString(SecureString value)
        {
            IntPtr ptr = Marshal.SecureStringToBSTR(value);

            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.FreeBSTR(ptr);
            }
        }

        /// <summary>
        /// Returns false at the first byte that differs, or when the lengths differ.
        /// </summary>
        public static bool IsEqualTo(SecureString ss1, SecureString ss2)
        {
            var bstr1 = IntPtr.Zero;
            var bstr2 = IntPtr.Zero;
            try
            {
                bstr1 = Marshal.SecureStringToBSTR(ss1);
                bstr2 = Marshal.SecureStringToBSTR(ss2);
                // The four bytes before a BSTR hold its length in bytes, so a two-character string
                // gives 4 and the loop compares 4 bytes.
                var length1 = Marshal.ReadInt32(bstr1, -4);
                var length2 = Marshal.ReadInt32(bstr2, -4);
                if (length1 == length2)
                {
                    for (var x = 0; x < length1; ++x)
                    {
                        var b1 = Marshal.ReadByte(bstr1, x);
                        var b2 = Marshal.ReadByte(bstr2, x);
                        if (b1 != b2) return false;
                    }
                }
                else return false;
                return true;
            }
            finally
            {
                // ZeroFreeBSTR clears each copy before freeing it; the zero checks cover a failure
                // that happens before both copies were allocated.
                if (bstr2 != IntPtr.Zero) Marshal.ZeroFreeBSTR(bstr2);
                if (bstr1 != IntPtr.Zero) Marshal.ZeroFreeBSTR(bstr1);
            }
        }
    }
}
