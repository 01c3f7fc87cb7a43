/*
 * Reads Settings.xml from the program's base directory into static fields, which the read-only
 * properties then return. LoadSettings must run before any property is read, as until then they
 * hold false and null. A missing element makes SelectSingleNode return null, so the InnerText read
 * throws NullReferenceException. A flag not written as an XML Schema boolean (true, false, 1, 0)
 * makes XmlConvert throw FormatException.
 */
using System;
using System.IO;
using System.Xml;

namespace Torletia.Install.Wizard
{
	/// <summary>
	/// The installer's settings, read by LoadSettings from Settings.xml beside the program.
	/// </summary>
	public static class Settings
	{
		private static bool m_skipDefaultSteps;
		private static bool m_skipLicenseStep;
		private static string m_metabasePath;
		private static SettingsData.Packages m_packages;

		public static void LoadSettings()
		{
			XmlDocument document = new XmlDocument();
			document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml"));
			m_skipDefaultSteps = XmlConvert.ToBoolean(document.SelectSingleNode("/Settings/SkipDefaultSteps").InnerText);
			m_skipLicenseStep = XmlConvert.ToBoolean(document.SelectSingleNode("/Settings/SkipLicenseStep").InnerText);
			m_metabasePath = document.SelectSingleNode("/Settings/MetabasePath").InnerText;
			m_packages = new SettingsData.Packages();
			m_packages.ReadXml(new XmlNodeReader(document.SelectSingleNode("/Settings/Packages")));
		}

		public static bool SkipDefaultSteps
		{
			get { return m_skipDefaultSteps; }
		}

		public static bool SkipLicenseStep
		{
			get { return m_skipLicenseStep; }
		}

		/// <summary>
		/// The directory path of the IIS web service, for example IIS://localhost/W3SVC.
		/// </summary>
		public static string MetabasePath
		{
			get { return m_metabasePath; }
		}

		public static SettingsData.Packages Packages
		{
			get { return m_packages; }
		}
	}
}
