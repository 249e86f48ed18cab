/*
 * Exposes a hosting form to script through COM so that a browser page can exchange data with it
 * through IBrowserScriptable. The page reads the current query model as JSON and may replace it.
 * It also reads the name and password as JSON. It ends the session through Leave, which copies the
 * cart ID, selection ID and count onto the form on success and closes the form with OK or Cancel.
 */
using System;
using System.Collections.Generic;
using BriveVik.B2BSelect.Models;
using BriveVik.Data.Providers.Gartavel.B2BSelect.Commands.Internal.Views;
using BriveVik.Services.GeoJson;

namespace BriveVik.Data.Providers.Gartavel.B2BSelect.Commands.Internal
{
    using Newtonsoft.Json;

    [System.Runtime.InteropServices.ComVisible(true)]
    public class WebScriptingObject
    {
        private IBrowserScriptable _frm;

        public WebScriptingObject(IBrowserScriptable frm)
        {
            _frm = frm;
        }

        public string GetData()
        {
            var setting = new JsonSerializerSettings();
            // Every double in the model, not only coordinates, is written rounded to five
            // decimals; for example, 8.1234567 becomes 8.12346.
            setting.Converters = new List<JsonConverter> {new PolygonDoubleConverter()};
            string x = JsonConvert.SerializeObject(_frm.Selection, setting);
            return x;
        }

        public void PushData(string value)
        {
            // The form's selection is replaced wholesale, using default settings, so the rounding
            // converter plays no part in reading.
            _frm.Selection = JsonConvert.DeserializeObject<QueryModel>(value);
        }

        public string GetLoginData()
        {
            // Serializes an anonymous object with the property names name and pw.
            string x = JsonConvert.SerializeObject(new {name = _frm.Username, pw = _frm.Password});
            return x;
        }

        public void Leave(string value)
        {
            var model = JsonConvert.DeserializeObject<LeaveModel>(value);
            // On failure the form's fields stay untouched. A malformed ID makes Guid.Parse throw
            // before the form is closed.
            if (model.Success)
            {
                _frm.CartID = Guid.Parse(model.CartID);
                _frm.SelectionID = Guid.Parse(model.SelectionID);
                _frm.Count = model.Count;
            }
            ((System.Windows.Forms.Form)_frm).Close();
            ((System.Windows.Forms.Form)_frm).DialogResult = model.Success
                ? System.Windows.Forms.DialogResult.OK
                : System.Windows.Forms.DialogResult.Cancel;
        }


        // Test zur Dezimalstellenkürzung
        public class PolygonDoubleConverter : JsonConverter<double>
        {
            public override double ReadJson(JsonReader reader, Type objectType, double existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                // Reading is unsupported; the converter is registered only for serialization in
                // GetData.
                throw new NotSupportedException();
            }

            public override void WriteJson(JsonWriter writer, double value, JsonSerializer serializer)
            {
                // Math.Round uses banker's rounding by default, so 0.000005 becomes 0 and 0.000015
                // becomes 0.00002.
                writer.WriteValue(Math.Round(value, 5));
            }
        }
    }
}
