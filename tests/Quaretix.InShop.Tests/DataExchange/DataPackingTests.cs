/*
 * Checks two pieces of folder handling used by the exchange. The first is a recursive delete that
 * removes a directory holding a symbolic link without following the link into the linked folder.
 * The second is DataPacking splitting a folder into size-capped zip volumes, then unpacking them
 * back to identical files. Each test works in its own uniquely named temp folder and removes it in
 * a finally block, so a failed assertion still cleans up.
 */
using System;
using System.IO;
using System.Linq;
using Quaretix.InShop.DataTransfer;
using Xunit;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// Packing a folder into zip volumes of a most size, and unpacking them again.
    /// </summary>
    public class DataPackingTests
    {
        [Fact]
        public void DeleteRecursively_RemovesALinkedFolderButNotItsFiles()
        {
            // the exchange's removal of its old folders (MainExchanger.DeleteOldDirectories)
            string dir = Path.Combine(Path.GetTempPath(), "inshop-delete-" + Guid.NewGuid().ToString("N"));
            string tree = Path.Combine(dir, "tree"), target = Path.Combine(dir, "target");
            try
            {
                Directory.CreateDirectory(tree);
                Directory.CreateDirectory(target);
                File.WriteAllText(Path.Combine(tree, "old.txt"), "old");
                File.WriteAllText(Path.Combine(target, "kept.txt"), "kept");
                // Makes tree/link a symbolic link to target through the ln tool and waits for it,
                // so the link exists before the delete runs; the kept.txt assertion then shows the
                // delete did not descend through the link.
                System.Diagnostics.Process.Start("ln", "-s \"" + target + "\" \"" + Path.Combine(tree, "link") + "\"").WaitForExit();

                System.IO.Win32.DirectoryFunctions.Delete(tree, true, false);

                Assert.False(Directory.Exists(tree));
                Assert.True(File.Exists(Path.Combine(target, "kept.txt")));
            }
            finally
            {
                // Removes target and whatever is left of tree, even when an assertion fails.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Pack_SplitsTheFolderIntoVolumesThatUnpackToTheSameFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "inshop-packing-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(dir, "source"), zips = Path.Combine(dir, "zips"), target = Path.Combine(dir, "target");
            try
            {
                Directory.CreateDirectory(source);
                Directory.CreateDirectory(zips);
                // A fixed seed gives the same content on every run, and random bytes hardly
                // compress, so three 40000-byte files (120000 bytes) should need several volumes
                // under a MaxSize of 30000.
                Random random = new Random(1);
                for (int i = 0; i < 3; i++)
                {
                    byte[] data = new byte[40000];
                    random.NextBytes(data);
                    File.WriteAllBytes(Path.Combine(source, "file" + i + ".bin"), data);
                }

                DataPacking packing = new DataPacking { Directory = source, ZipFile = Path.Combine(zips, "data.zip"), MaxSize = 30000, Comprime = true };
                packing.Pack();
                Assert.True(Directory.GetFiles(zips).Length > 1);

                // A second instance without MaxSize or Comprime reads the volumes from the folder
                // passed to UnPack and writes into target, which the test itself never creates.
                DataPacking unpacking = new DataPacking { Directory = target, ZipFile = Path.Combine(zips, "data.zip") };
                unpacking.UnPack(zips);
                // Every source file must match its namesake in target byte for byte.
                foreach (string file in Directory.GetFiles(source))
                    Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(target, Path.GetFileName(file))));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
