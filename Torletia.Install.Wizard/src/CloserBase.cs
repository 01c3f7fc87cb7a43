/*
 * Abstract base for an install step that describes itself, runs inside a SQL transaction with a
 * progress form, and records the version it installed. Subclasses supply the overview, execution,
 * version and base name. The base keeps the wizard and stores the version as ASCII text in
 * installDir\Torletia\Versions\<BaseName>, written by UpdateInstalledVersionIdentifier and read
 * back by GetInstalledVersionIdentifier.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Torletia.Install.Wizard.Controls;
using System.Xml.XPath;

namespace Torletia.Install.Wizard {
    public abstract class CloserBase {
        public CloserBase(BaseWizard wizard) {
            m_wizard = wizard;
        }

        private BaseWizard m_wizard;

        public BaseWizard Wizard {
            get {
                return m_wizard;
            }
        }

        public abstract OverviewCollection GetOverview();
        public abstract void Execute(SqlTransaction transaction, IProgressForm progressForm);
        public abstract Version InstallVersion { get; }
        /// <summary>
        /// Used as the version file's name, so two subclasses returning the same name share one
        /// file.
        /// </summary>
        public abstract string BaseName { get; }

        public void UpdateInstalledVersionIdentifier(string installDir) {
            // The folder must exist before FileMode.Create can open the file, and Create replaces
            // any earlier version text.
            Directory.CreateDirectory(Path.Combine(installDir, @"Torletia\Versions\"));
            FileStream outfile = new FileStream(Path.Combine(installDir, @"Torletia\Versions\" + BaseName), FileMode.Create);
            // ToString(4) throws if the version was built with fewer than four components.
            byte[] version = Encoding.ASCII.GetBytes(this.InstallVersion.ToString(4));
            outfile.Write(version, 0, version.Length);
            outfile.Close();
        }

        /// <summary>
        /// A missing, unreadable or malformed version file yields null rather than an exception;
        /// callers must treat null as not installed.
        /// </summary>
        public Version GetInstalledVersionIdentifier(string installDir) {
            try {
                FileStream infile = new FileStream(Path.Combine(installDir, @"Torletia\Versions\" + BaseName), FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(infile);
                string verStr = sr.ReadToEnd();
                sr.Close();
                return new Version(verStr);
            } catch (ArgumentException) {
            } catch (FormatException) {
            } catch (OverflowException) {
            } catch (IOException) {
            }
            return null;
        }
    }
}
