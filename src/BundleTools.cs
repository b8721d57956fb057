using UnityEngine;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;

using System.Xml.Serialization;

public class BundleTools : MonoBehaviour {
	
	/// <summary>
	/// This class contains some methods to help the bundle proccess
	/// </summary>
	
	
	public static bool ExtractZipFile(string inputFilePath, string outputPath, string tmpPath = null)
	{
		
		/// <summary>
		/// This method extracts a zip file.
		/// </summary>
		
		try{
			
			Debug.Log("Unziping file: " + inputFilePath);
			
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(inputFilePath);
			
			if(tmpPath == null){
				// Without a temp folder, .tmp files go in the parent directory of outputPath.
				tmpPath = Path.GetDirectoryName(outputPath);
			}
			
			using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fileInfo.OpenRead()))
			{
				
				ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
				
				while ((theEntry = s.GetNextEntry()) != null) {
				
					/// It is necesary extract the files this way to avoid the error when the zip contains a directory
					
					if(theEntry.IsDirectory) continue;
				
					string entryName = theEntry.Name;
				
					if (entryName != string.Empty)
					{
						
						// Entries whose file name starts with "." are skipped.
						if(Path.GetFileName(entryName).StartsWith(".")) continue;
						
						string tmpFile = Path.Combine(tmpPath, entryName + ".tmp");
						string fileName = Path.Combine(outputPath, entryName);
						
						// Entries whose names use ".." or rooted paths would resolve outside these
						// folders, so they are dropped.
						if(!IsInsideFolder(tmpPath, tmpFile) || !IsInsideFolder(outputPath, fileName)){
							Debug.LogWarning("Skipping zip entry outside the output folder: " + entryName);
							continue;
						}
						
						// An entry in a subfolder needs its folders made first.
						Directory.CreateDirectory(Path.GetDirectoryName(tmpFile));
						Directory.CreateDirectory(Path.GetDirectoryName(fileName));
						
						// Writing to a .tmp file first means a failed read never overwrites an
						// existing file.
						using (FileStream streamWriter = File.Create(tmpFile))
						{
												
							
							
							int size = 2048;
							byte[] data = new byte[2048];
							while (true)
							{
								// Read returns 0 at the end of the current entry.
								size = s.Read(data, 0, data.Length);
								if (size > 0)
								{
									streamWriter.Write(data, 0, size);
								}
								else break;
							}
						}
							
						
						// Rename the file once the extraction process has finalized
						if(File.Exists(tmpFile)){
							
							// File.Move throws if the target exists, so the old file is removed
							// first.
							if(File.Exists(fileName)) File.Delete(fileName);
							
							File.Move(tmpFile,fileName);
							Debug.Log("File extracted to: " + fileName);
						}
					}
				}
			}
		}catch (System.Exception ex){
			Debug.LogWarning("Error unzipping file. Exception: " + ex.Message);
			// Files extracted before the failure stay on disk.
			return false;
		}
		
		return true;
		
	}
	
	private static bool IsInsideFolder(string folder, string path)
	{
		string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
		// The trailing separator stops "/out" from matching "/output2".
		if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())){
			root += Path.DirectorySeparatorChar;
		}
		return Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
	}


}
