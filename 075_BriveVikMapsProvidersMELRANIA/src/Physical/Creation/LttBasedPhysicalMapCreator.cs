using System.IO;
using BriveVik.Common.Interfaces;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
	class LttBasedPhysicalMapCreator : MelraniaBasedPhysicalMapCreator
	{
		public LttBasedPhysicalMapCreator() : base(LttFileFormat.Instance)
		{
			MelraniaProperties.ShowLttPropertiesOnly = true;
			ShowProperties = false;
		}

		protected override string GetMelraniaFileName()
		{
			var dir = Path.GetTempPath();
			// The working .melrania file goes in the temp folder under the template's name with the
			// extension changed, for example "x.ltt" becomes "%TEMP%\x.melrania".
			var path = Path.Combine(dir, Path.GetFileName(Path.ChangeExtension(Filename, ".melrania")));
			return path;
		}

        protected override void SaveGeo()
        {
            if (Geographie == null)
                return;

            bool writeDifferential = !(MelraniaProperties?.WriteCompleteTemplate ?? false);

            var from = GetProgressPercent();

            var p = new MGeoProgress();
            // Saving fills the remaining range, so progress that is already at 40 maps save
            // progress of 0–100 onto 40–100.
            ProgressHelper.ProzentIntervall progressIntervall = new ProgressHelper.ProzentIntervall(!from.HasValue ? 0 : from.Value, 100);
            p.ProgressChanged += (s, e) => this.RaiseProgressChanged("Speichern", progressIntervall.GetIntervallProzent(e.ProgressPercentage));

            // WriteDifferential is static and shared, so the previous value is saved here and
            // restored in finally, even when Save throws.
            var wd = MGeoTemplateEbene.WriteDifferential;
            MGeoTemplateEbene.WriteDifferential = writeDifferential;

            ((MGeographie)Geographie).SetProgressObject(p);

            try
            {
                ((MGeographie)Geographie).GetStandardTemplate().Save(Filename);
            }
            finally
            {
                ((MGeographie)Geographie).SetProgressObject(null);
                MGeoTemplateEbene.WriteDifferential = wd;
            }

            ((MGeographie)Geographie).Close();
            // Close runs first so the temporary .melrania is no longer held open when it is deleted. A
            // failed save skips both steps.
            File.Delete(GetMelraniaFileName());
        }
    }
}
