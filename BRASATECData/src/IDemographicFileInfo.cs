/*
 * Describes where demographic data comes from: a file path, whether data is available, and an
 * event for source changes. Open takes a progress meter and an optional locale and returns a
 * provider.
 */
using System;

using System.Globalization;

using BRASATEC.Application;

namespace BRASATEC.Data {
	public interface IDemographicFileInfo {
    event EventHandler DemographicSourceChanged;

    bool IsDemographicDataAvailable { get; }

		string DemographicsFile { get; set; }
    IDemographicFileProvider Open(IProgressMeter progress, CultureInfo locale = null);
	}
}
