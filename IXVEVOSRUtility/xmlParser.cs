/*
 * Declares the entry points of a native manifest parser. No function takes a handle, so the loaded
 * document and the current tag position live inside the native library and are shared by every
 * caller in the process. LoadManifest has to come first, and UnloadManifest releases that state.
 * Navigation calls move the one cursor, read calls report on wherever it sits, and SaveCurrentPos
 * returns an id that RestoreSavedPos takes later to return there. Only SaveManifest is public; the
 * rest are reachable only from derived classes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace IXVEVO.SR.Utility
{
	public class xmlParser
	{
        /// <summary>
        /// Takes the manifest as a string and returns the native int result, which each caller has
        /// to check itself because nothing here wraps it.
        /// </summary>
        [DllImport("SRManifestParser.dll")]
			unsafe protected static extern int LoadManifest(string strManifest);

		//Get XML string out of Object
		[DllImport("SRManifestParser.dll")]
			unsafe protected static extern string GetXmlString();

		//Move pointer to next location
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string MoveToNextTag();

		//Release the memory
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern void UnloadManifest();

		//Get into the tag
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern void GetIntoTag();

		//Get out of the tag
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern void GetOutOfTag();

		//Get current tag Name
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string GetTagName();

		//Get data of current tag Name
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string GetTagData();

		//Check if current tag has child
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int HasChilds();

		//Search for particular tag
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string FindTag(
			string tagname 
			);

		//to get specified child's data
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string GetChildData(
			string tagname
			);

		//Get Attribute String
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string GetAttribValue(
			 string attr 
			);

		//Store current pos id
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int SaveCurrentPos();

		//Restore pos from id
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int RestoreSavedPos(int k);

		//Get Child Count
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int GetChildCount();

		//Add Tag
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int AddTag(
			  string tagname,
			  string tagvalue
			);

		//Remove Current Tag
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int RemoveTag();
		
		//Save Manifest Again
		[DllImport("SRManifestParser.dll")]
		unsafe public static extern int SaveManifest( 
		  string fileName
			);

		/// <summary>
		/// Like the other navigation calls, this changes the shared position that every later read
		/// and edit depends on.
		/// </summary>
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int GotoPath(
			  string path
			);

		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern string GetAttribList();
		
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int ResetPos();

		/// <summary>
		/// Acts on whatever tag the shared cursor currently points at, so the cursor must be
		/// positioned first.
		/// </summary>
		[DllImport("SRManifestParser.dll")]
		unsafe protected static extern int SetTagData(
			  string tagvalue
			);
		
	}
}
