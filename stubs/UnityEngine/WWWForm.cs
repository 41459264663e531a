// Stand-in for UnityEngine.WWWForm: text fields sent urlencoded, as Unity does for a form without files.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        /// <summary>
        /// Only this string overload exists here; Unity's WWWForm also has an int overload and
        /// AddBinaryData.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Escape(fieldName)).Append('=').Append(Escape(value ?? ""));
        }

        static string Escape(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(body.ToString()); }
        }
    }
}
