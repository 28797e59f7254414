/*
 * Declares shared localization contracts and enums: a parameter lookup, a typed bundle loader,
 * translation flags and queries, language data states, plural categories, spreadsheet update modes
 * and input-specific tags.
 */
using UnityEngine;

namespace I2.Loc {
	public interface ILocalizationParamsManager {
		string GetParameterValue(string Param);
	}

	public interface IResourceManager_Bundles {
		/// <summary>
		/// Object here is UnityEngine.Object, since only UnityEngine is imported, so T must be a
		/// Unity object type.
		/// </summary>
		T LoadFromBundle<T>(string path) where T : Object;
	}

	public enum TranslationFlag : byte {
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		AutoTranslated_All = 255,
	}

	public struct TranslationQuery {
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}

	public enum eLanguageDataFlags {
		DISABLED = 1,
		KEEP_LOADED = 2,
		NOT_LOADED = 4,
	}

	public enum ePluralType {
		Zero = 0,
		One = 1,
		Two = 2,
		Few = 3,
		Many = 4,
		Plural = 5,
	}

	public enum eSpreadsheetUpdateMode {
		None = 0,
		Replace = 1,
		Merge = 2,
		AddNewTerms = 3,
	}

	public enum eTransTag_Input {
		Any = 0,
		PC = 1,
		Touch = 2,
		VR = 3,
		XBox = 4,
		PS4 = 5,
		Controller = 6,
	}
}
