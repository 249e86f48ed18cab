/*
 * Bridges the browser form and the script running inside it. The COM-visible object exposes
 * methods the page can call to read the query, write it back, fetch login data and finish. All
 * state lives on the IBrowserScriptable form it wraps, so the values the page sets through
 * PushData and Leave are what the caller reads after the dialog closes.
 */
using BriveVik.B2BSelect.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal
{
    [ComVisible(true)]
    public class WebScriptingObject
    {
        IBrowserScriptable _frm;
        public WebScriptingObject(IBrowserScriptable frm)
        {
            _frm = frm;
        }

        public string GetData()
        {
            // Every double in the serialized selection, coordinates included, is written rounded
            // to five decimals, e.g. 7.1234567 becomes 7.12346.
            var serializerSettings = new JsonSerializerSettings()
            {
                Converters = new List<JsonConverter>()
                {
                    new PolygonDoubleConverter()
                }
            };

            string strQuery = JsonConvert.SerializeObject(_frm.Selection, serializerSettings);
            return strQuery;
        }

        public void PushData(string value)
        {
            // Uses default settings, so the write-only converter is not involved and incoming
            // coordinates keep full precision; the whole selection is replaced.
            _frm.Selection = JsonConvert.DeserializeObject<QueryModel>(value);
        }

        public string GetLoginData()
        {
            string strLogin = JsonConvert.SerializeObject(new
            {
                login = _frm.Username,
                pass = _frm.Password
            });

            return strLogin;
        }

        public void Leave(string value)
        {
            var model = JsonConvert.DeserializeObject<LeaveModel>(value);
            // The IDs and count are copied only on success, and Guid.Parse throws FormatException
            // on malformed IDs before the form is closed.
            if(model.Success)
            {
                _frm.CartID = Guid.Parse(model.CartID);
                _frm.SelectionID = Guid.Parse(model.SelectionID);
                _frm.Count = model.Count;
            }

            var form = (Form)_frm;
            form.Close();
            form.DialogResult = model.Success ? DialogResult.OK : DialogResult.Cancel;
        }

        public class PolygonDoubleConverter : JsonConverter<double>
        {
            public override double ReadJson(JsonReader reader, Type objectType, double existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Reading is never needed here because incoming JSON is deserialized without this
                // converter.
                throw new NotSupportedException();
            }

            public override void WriteJson(JsonWriter writer, double value, JsonSerializer serializer)
            {
                writer.WriteValue(Math.Round(value, 5));
            }
        }
    }


    public interface IBrowserScriptable
    {
        QueryModel Selection { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        Guid CartID { get; set; }
        Guid SelectionID { get; set; }
        int Count { get; set; }
    }
}
