/*
 * Unit tests for the installer's building blocks, run on in-memory zip archives and fresh temp
 * folders. They cover archive extraction (path escape and corruption), directory copying with an
 * overwrite delegate, reading and writing the installed-version file, and buffered text output to
 * a TextBox.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Torletia.Install.StarCommunity.Hotfix2401;
using Torletia.Install.Wizard;
using Torletia.Install.Wizard.Logging;
using Xunit;

namespace Torletia.Install.Tests
{
	public class FrameworkTests
	{
		/// <summary>
		/// Each call makes a new uniquely named temp folder, so tests never share files.
		/// </summary>
		private static string NewFolder()
		{
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
		}

		[Fact]
		public void AZipEntryLeavingItsFolderIsRefused()
		{
			MemoryStream zip = new MemoryStream();
			ZipOutputStream output = new ZipOutputStream(zip);
			// Keeps the MemoryStream open after Close so it can be rewound and read.
			output.IsStreamOwner = false;
			// The "../" prefix would place the file above the extraction folder, so extraction
			// must throw.
			output.PutNextEntry(new ZipEntry("../outside.txt"));
			output.Close();
			zip.Position = 0;

			Assert.Throws<InvalidDataException>(() => ResourceHandler.DeflateSetupResource(zip, "zipslip"));
		}

		[Fact]
		public void ACorruptArchiveFailsWithTheArchiveAndTheFileClosed()
		{
			MemoryStream zip = new MemoryStream();
			ZipOutputStream output = new ZipOutputStream(zip);
			output.IsStreamOwner = false;
			ZipEntry entry = new ZipEntry("payload.bin");
			// Stored, not compressed, so the 20000 zero bytes sit in the archive as-is. After the
			// 41-byte local header (30 fixed bytes plus an 11-character name), offset 10000 lands
			// inside the data, and changing that byte breaks the entry's CRC.
			entry.CompressionMethod = CompressionMethod.Stored;
			output.PutNextEntry(entry);
			output.Write(new byte[20000], 0, 20000);
			output.Close();
			byte[] corrupt = zip.ToArray();
			corrupt[10000] = 1;
			MemoryStream archive = new MemoryStream(corrupt);

			Assert.Throws<ZipException>(() => ResourceHandler.DeflateSetupResource(archive, "corrupt"));
			// CanRead being false shows the extraction closed the archive stream despite the
			// exception.
			Assert.False(archive.CanRead);
			// Must not throw: the partly extracted file has to exist and be readable after the
			// failure.
			File.ReadAllBytes(Path.Combine(ResourceHandler.GetSetupResourcePath("corrupt"), "payload.bin"));
		}

		[Fact]
		public void CopyKeepsAnExistingFileWhenTheDelegateSaysNo()
		{
			string source = NewFolder(), destination = NewFolder();
			File.WriteAllText(Path.Combine(source, "kept.txt"), "new");
			File.WriteAllText(Path.Combine(source, "added.txt"), "new");
			File.WriteAllText(Path.Combine(destination, "kept.txt"), "old");

			// The delegate refuses every overwrite, so only kept.txt, which already exists, stays
			// old; added.txt has no existing copy and is still copied.
			ResourceHandler.CopyDirectoryContents(new DirectoryInfo(source), new DirectoryInfo(destination), (s, d, name) => false);

			Assert.Equal("old", File.ReadAllText(Path.Combine(destination, "kept.txt")));
			Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "added.txt")));
		}

		[Fact]
		public void InstalledVersionReadsBackAndIsNullWhenMissingOrMalformed()
		{
			Closer closer = new Closer(null);
			string installed = NewFolder(), missing = NewFolder(), malformed = NewFolder();
			// Writes the version file into two folders, then the malformed one is overwritten with
			// text that does not parse as a Version.
			closer.UpdateInstalledVersionIdentifier(installed);
			closer.UpdateInstalledVersionIdentifier(malformed);
			File.WriteAllText(Path.Combine(malformed, @"Torletia\Versions\sc2401"), "2.4.x");

			Assert.Equal(new Version(2, 4, 0, 1), closer.GetInstalledVersionIdentifier(installed));
			Assert.Null(closer.GetInstalledVersionIdentifier(missing));
			Assert.Null(closer.GetInstalledVersionIdentifier(malformed));
		}

		[Fact]
		public void TextBoxWriterShowsTextWrittenBeforeTheHandleInOrder()
		{
			using (TextBox box = new TextBox())
			{
				TextBoxWriter writer = new TextBoxWriter(box);
				writer.Write("first ");
				writer.Write("second ");
				writer.Flush();
				// Text written before the handle exists must appear, in order, once the control is
				// created.
				box.CreateControl();
				writer.Write("third");

				Assert.Equal("first second third", box.Text);
			}
		}
	}
}
