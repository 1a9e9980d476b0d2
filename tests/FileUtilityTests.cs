/*
 * Checks the static FileUtility helpers on temporary folders: deleting with progress events,
 * counting items and setting attributes recursively. TotalItems is static and adds up across
 * calls, so each test resets it before counting.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BuildMaster.Tests
{
	[Collection("BuildMaster")]
	public class FileUtilityTests
	{
		[Fact]
		public void DeleteFilesAndSubdirectoriesEmptiesTheFolderButKeepsTemporaryFiles()
		{
			string strRoot = TestSupport.NewFolder();
			TestSupport.WriteFile(strRoot + "Sub/x.txt", "x");
			Directory.CreateDirectory(strRoot + "Empty");
			TestSupport.WriteFile(strRoot + "a.txt", "a");
			TestSupport.WriteFile(strRoot + "b.tmp", "b");
			TestSupport.WriteFile(strRoot + "c~.txt", "c");
			List<string> aryProgress = new List<string>();
			List<string> aryItems = new List<string>();
			// Records each deletion as "current/total" together with the name of the deleted item.
			FileUtility.DeleteItemEvent handler = (nTotal, nCurrent, strItem) =>
			{
				aryProgress.Add(nCurrent + "/" + nTotal);
				aryItems.Add(strItem);
			};
			FileUtility.TotalItems = 0;
			FileUtility.TriggerItemDeleted += handler;
			try
			{
				// Counts Sub, x.txt, Empty, a.txt, b.tmp and c~.txt, which gives 6 and becomes the
				// total in every event.
				FileUtility.GetItemCountFromDir(strRoot);
				FileUtility.DeleteFilesAndSubdirectories(strRoot, true);
			}
			finally
			{
				// The event is static, so the handler must come off even when a call throws.
				FileUtility.TriggerItemDeleted -= handler;
			}

			Assert.True(Directory.Exists(strRoot));
			Assert.Empty(Directory.GetDirectories(strRoot));
			Assert.False(File.Exists(strRoot + "a.txt"));
			// Files ending in .tmp and files whose name contains ~ are kept.
			Assert.True(File.Exists(strRoot + "b.tmp"));
			Assert.True(File.Exists(strRoot + "c~.txt"));
			// Only three items are deleted, but the total stays 6 because the count included the
			// kept files and Sub's contents.
			Assert.Equal(new string[] { "1/6", "2/6", "3/6" }, aryProgress);
			// Sorted, because the order of enumeration is not fixed.
			aryItems.Sort(System.StringComparer.Ordinal);
			Assert.Equal(new string[] { "Empty", "Sub", "a.txt" }, aryItems);
		}

		[Fact]
		public void GetItemCountFromDirAddsWhatItReturnsToTheTotal()
		{
			string strRoot = TestSupport.NewFolder();
			TestSupport.WriteFile(strRoot + "A/f1", "1");
			TestSupport.WriteFile(strRoot + "A/f2", "2");
			FileUtility.TotalItems = 0;

			// Folder A plus f1 and f2 make 3, and the same 3 is added to TotalItems.
			Assert.Equal(3, FileUtility.GetItemCountFromDir(strRoot));
			Assert.Equal(3, FileUtility.TotalItems);
		}

		[Fact]
		public void SetDirAndFilesAttributeRecursiveCountsFilesAndFolders()
		{
			string strRoot = TestSupport.NewFolder();
			TestSupport.WriteFile(strRoot + "f0", "0");
			TestSupport.WriteFile(strRoot + "A/f1", "1");
			TestSupport.WriteFile(strRoot + "A/B/f2", "2");
			int nFolders = -1;

			// Three files are counted. nFolders starts at -1 and ends at 2, which means the root
			// is counted too: -1 plus the root, A and B gives 2.
			Assert.Equal(3, FileUtility.SetDirAndFilesAttribute(strRoot, FileAttributes.ReadOnly, ref nFolders, true));
			Assert.Equal(2, nFolders);
			Assert.True((File.GetAttributes(strRoot + "A/B/f2") & FileAttributes.ReadOnly) != 0);
		}
	}
}
