/*
 * Loads a translation table from the Resources text asset Translations into static dictionaries
 * and turns keys into text for a chosen language. Rows are split by "_n_" and cells by "_,_"; the
 * first cell is the key and up to three language cells follow it, while keys maps each language
 * cell back to its key for Translate. Get splits a key into pieces, first at _t…t_ markers and
 * then at _s…s_ markers, looks up each translatable piece, copies kept pieces verbatim and joins
 * them with spaces, returning the key itself when any lookup fails. The current language is cached
 * and stored in PlayerPrefs under "Language", and SwitchLanguageTo also messages localizing
 * components and refreshes dynamic textures.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The int value of each member is what CurrentLanguage writes to PlayerPrefs, so inserting or
/// reordering members changes which language a saved number means; EN, for instance, is 25.
/// </summary>
public enum LanguageCode
{
	/// <summary>
	/// N marks the language as not yet read; the CurrentLanguage getter replaces it with the stored
	/// or default language on first access.
	/// </summary>
	N,//_0_,null
	AA,//_1_,AA,Afar
	AB,//_2_,AB,Abkhazian
	AF,//_3_,AF,Afrikaans
	AM,//_4_,AM,Amharic
	AR,//_5_,AR,Arabic
	AS,//_6_,AS,Assamese
	AY,//_7_,AY,Aymara
	AZ,//_8_,AZ,Azerbaijani
	BA,//_9_,BA,Bashkir
	BE,//_10_,BE,Byelorussian
	BG,//_11_,BG,Bulgarian
	BH,//_12_,BH,Bihari
	BI,//_13_,BI,Bislama
	BN,//_14_,BN,Bengali;Bangla
	BO,//_15_,BO,Tibetan
	BR,//_16_,BR,Breton
	CA,//_17_,CA,Catalan
	CO,//_18_,CO,Corsican
	CS,//_19_,CS,Czech
	CY,//_20_,CY,Welch
	DA,//_21_,DA,Danish
	DE,//_22_,DE,German
	DZ,//_23_,DZ,Bhutani
	EL,//_24_,EL,Greek
	EN,//_25_,EN,English
	EO,//_26_,EO,Esperanto
	ES,//_27_,ES,Spanish
	ET,//_28_,ET,Estonian
	EU,//_29_,EU,Basque
	FA,//_30_,FA,Persian
	FI,//_31_,FI,Finnish
	FJ,//_32_,FJ,Fiji
	FO,//_33_,FO,Faeroese
	FR,//_34_,FR,French
	FY,//_35_,FY,Frisian
	GA,//_36_,GA,Irish
	GD,//_37_,GD,Scots Gaelic
	GL,//_38_,GL,Galician
	GN,//_39_,GN,Guarani
	GU,//_40_,GU,Gujarati
	HA,//_41_,HA,Hausa
	HI,//_42_,HI,Hindi
	HE,//_43_,HE,Hebrew (formerly iw)
	HR,//_44_,HR,Croatian
	HU,//_45_,HU,Hungarian
	HY,//_46_,HY,Armenian
	IA,//_47_,IA,Interlingua
	ID,//_48_,ID,Indonesian
	IE,//_49_,IE,Interlingue
	IK,//_50_,IK,Inupiak
	IN,//_51_,IN,former Indonesian
	IS,//_52_,IS,Icelandic
	IT,//_53_,IT,Italian
	IU,//_54_,IU,Inuktitut (Eskimo)
	IW,//_55_,IW,DEPRECATED: former Hebrew; use HE
	JA,//_56_,JA,Japanese
	JI,//_57_,JI,DEPRECATED: former Yiddish; use YI
	JW,//_58_,JW,Javanese
	KA,//_59_,KA,Georgian
	KK,//_60_,KK,Kazakh
	KL,//_61_,KL,Greenlandic
	KM,//_62_,KM,Cambodian
	KN,//_63_,KN,Kannada
	KO,//_64_,KO,Korean
	KS,//_65_,KS,Kashmiri
	KU,//_66_,KU,Kurdish
	KY,//_67_,KY,Kirghiz
	LA,//_68_,LA,Latin
	LN,//_69_,LN,Lingala
	LO,//_70_,LO,Laothian
	LT,//_71_,LT,Lithuanian
	LV,//_72_,LV,Latvian;Lettish
	MG,//_73_,MG,Malagasy
	MI,//_74_,MI,Maori
	MK,//_75_,MK,Macedonian
	ML,//_76_,ML,Malayalam
	MN,//_77_,MN,Mongolian
	MO,//_78_,MO,Moldavian
	MR,//_79_,MR,Marathi
	MS,//_80_,MS,Malay
	MT,//_81_,MT,Maltese
	MY,//_82_,MY,Burmese
	NA,//_83_,NA,Nauru
	NE,//_84_,NE,Nepali
	NL,//_85_,NL,Dutch (Standard)
	NL_BE,//_86_,NL_BE,Dutch (Belgium)
	NO,//_87_,NO,Norwegian
	OC,//_88_,OC,Occitan
	OM,//_89_,OM,(Afan) Oromo
	OR,//_90_,OR,Oriya
	PA,//_91_,PA,Punjabi
	PL,//_92_,PL,Polish
	PS,//_93_,PS,Pashto; Pushto
	PT,//_94_,PT,Portuguese
	QU,//_95_,QU,Quechua
	RM,//_96_,RM,Rhaeto-Romance
	RN,//_97_,RN,Kirundi
	RO,//_98_,RO,Romanian
	RO_MO,//_99_,RO_MO,Romanian (Republic of Moldova)
	RU,//_100_,RU,Russian
	RU_MO,//_101_,RU_MO,Russian (Republic of Moldova)
	RW,//_102_,RW,Kinyarwanda
	SA,//_103_,SA,Sanskrit
	SD,//_104_,SD,Sindhi
	SG,//_105_,SG,Sangro
	SH,//_106_,SH,Serbo-Croatian
	SI,//_107_,SI,Singhalese
	SK,//_108_,SK,Slovak
	SL,//_109_,SL,Slovenian
	SM,//_110_,SM,Samoan
	SN,//_111_,SN,Shona
	SO,//_112_,SO,Somali
	SQ,//_113_,SQ,Albanian
	SR,//_114_,SR,Serbian
	SS,//_115_,SS,Siswati
	ST,//_116_,ST,Sesotho
	SU,//_117_,SU,Sudanese
	SV,//_118_,SV,Swedish
	SV_FI,//_119_,SV_FI,Swedish (finland)
	SW,//_120_,SW,Swahili
	TA,//_121_,TA,Tamil
	TE,//_122_,TE,Tegulu
	TG,//_123_,TG,Tajik
	TH,//_124_,TH,Thai
	TI,//_125_,TI,Tigrinya
	TK,//_126_,TK,Turkmen
	TL,//_127_,TL,Tagalog
	TN,//_128_,TN,Setswana
	TO,//_129_,TO,Tonga
	TR,//_130_,TR,Turkish
	TS,//_131_,TS,Tsonga
	TT,//_132_,TT,Tatar
	TW,//_133_,TW,Twi
	UG,//_134_,UG,Uigur
	UK,//_135_,UK,Ukrainian
	UR,//_136_,UR,Urdu
	UZ,//_137_,UZ,Uzbek
	VI,//_138_,VI,Vietnamese
	VO,//_139_,VO,Volapuk
	WO,//_140_,WO,Wolof
	XH,//_141_,XH,Xhosa
	YI,//_142_,YI,Yiddish
	YO,//_143_,YO,Yoruba
	ZA,//_144_,ZA,Zhuang
	ZH,//_145_,ZH,Chinese Simplified
	ZH_TW,//_146_,ZH_TW,Chinese Traditional;Taiwan
	ZH_HK,//_147_,ZH_HK,Chinese (Hong Kong SAR)
	ZH_CN,//_148_,ZH_CN,Chinese (PRC)
	ZH_SG,//_149_,ZH_SG,Chinese (Singapore)
	ZU,//_150_,ZU,Zulu
	/// <summary>
	/// None and AUTO get no entry in readableLanguage, so GetReadableName returns their enum names.
	/// </summary>
	None, AUTO
}

public static class Translations
{
	/// <summary>
	/// One table row: the translations array holds the language cells in column order, index 0 for
	/// the second cell, 1 for the third and 2 for the fourth, and Get reads index 0 for EN, 1 for
	/// AR and 2 for ES.
	/// </summary>
	public class Translation
	{
		public string key;
		public string[] translations;
	}

	//a translation key_value pair
	//parse translation looks for _t and t_ strings.
	//then parses for _s and s_
	private class SubTranslate
	{
		/// <summary>
		/// A piece of a parsed key: when translate is true, Get looks text up in translations; when
		/// it is false, Get copies text as written.
		/// </summary>
		public string text;
		public bool translate;
	}

	/// <summary>
	/// Keyed by the trimmed first cell, with literal backslash-n pairs turned into newlines; when a
	/// key repeats, the first row wins.
	/// </summary>
	private static Dictionary<string, Translation> translations = new Dictionary<string, Translation> ();
	/// <summary>
	/// Maps each translation cell of the table back to that row's key so that Translate can go from
	/// shown text to key.
	/// </summary>
	private static Dictionary<string, string> keys = new Dictionary<string, string>();// saving the translations by value in other languages

    private static LanguageCode currentLanguage = LanguageCode.N;
	public static LanguageCode CurrentLanguage {
		get {
			// On first read only, a stored value of -1 means nothing is saved, so EN is chosen and
			// written back; any other stored number is cast straight to LanguageCode, e.g. 5 gives
			// AR.
			if (currentLanguage == LanguageCode.N) {
				int language = PlayerPrefs.GetInt ("Language", -1);
				if (language == -1) {//language was not set, PlayerPrefs cleaned
					currentLanguage = LanguageCode.EN;
					language = (int)currentLanguage;
					PlayerPrefs.SetInt ("Language", language);
					PlayerPrefs.Save ();
				} else {
					currentLanguage = (LanguageCode)language;
				}
			}
			return currentLanguage;
		}
		set {
			// The setter persists the value at once but notifies no object; SwitchLanguageTo adds
			// that step.
			currentLanguage = value;
			int language = (int)currentLanguage;
			PlayerPrefs.SetInt ("Language", language);
			PlayerPrefs.Save ();
        }
	}


	private static string[] languages = null;
	public static string[] Languages {
		get {
			// Built on first access; Initialize uses only its length, three, to size each row's
			// array.
			if( languages == null ){
				languages = new string[]{"EN","AR","RU"};
			}
			return languages;
		}
	}

	public static Dictionary<string, Translation> Dictionary {
		// Returns the same dictionary that Initialize fills, not a copy, so changes made through
		// it affect later Get calls until the next Initialize clears it.
		get{ return translations; }
	}

	/// <summary>
	/// A scratch list reused by every Get: parseTranslation clears and refills it, so its contents
	/// last only until the next call.
	/// </summary>
	private static List<SubTranslate> subTranslation = new List<SubTranslate>();

	static Translations()
	{
		// Runs on first use of the class, so the table is loaded before any Get, Translate or
		// Dictionary access.
		Initialize();
	}

	private static List<List<string>> fromString( string csvText )
	{
		List<List<string>> csvData = new List<List<string>>();
		
		// There is no quoting or escaping: "k1_,_A_,_B_n_k2_,_C" gives [[k1, A, B], [k2, C]],
		// empty cells are kept, and empty text gives one row holding one empty cell.
		string[] lines = csvText.Split(new string[]{"_n_"}, System.StringSplitOptions.None );
		for(int i=0; i< lines.Length; ++i)
		{
			List<string> lineArray = new List<string>();
			string[] record = lines[i].Split(new string[]{"_,_"}, System.StringSplitOptions.None );
			lineArray.AddRange(record);
			csvData.Add(lineArray);
		}
		return csvData;
	}

	public static void Initialize(){
		translations.Clear();
		// Without the asset, the error is logged and the method returns before readableLanguage is
		// rebuilt, so after a first call both it and translations stay empty and GetReadableName
		// falls back to enum names.
		TextAsset textAsset = Resources.Load<TextAsset>("Translations");

        if (textAsset == null)
			{Debug.LogError("language asset not found");return;}

		string language = textAsset.text;
		//translate text to list
		List<List<string>> csv = fromString (language);

		for (int i = 0; i <csv.Count; ++i) {//for all translations
			List<string> line = csv [i];
			// Rows with fewer than two cells, such as an empty row after a trailing "_n_", carry
			// no translation and are skipped.
			if (line.Count <= 1) {continue;}
            
            
			// Only the key cell gets its backslash-n pairs turned into newlines, matching what Get
			// does to its key; language cells are stored as written.
			string trim = line [0].Replace ("\\n", "\n");
			if (string.IsNullOrEmpty (trim)) {continue;}
			trim = trim.Trim ();
			Translation translation = null;
			// A repeated key is logged and its whole row is ignored, including its reverse entries
			// in keys.
			if (translations.TryGetValue (trim, out translation))
            {
				//found existing translation, possibly doubling it
				Debug.LogError ("Translations for " + trim + " already exists");
			} else {
				translation = new Translation ();
				// The array has three slots, so cells after the fourth are ignored, and cells a
				// row lacks stay null, which Get appends as nothing.
				translation.translations = new string[Translations.Languages.Length];
				translations [trim] = translation;
				{
					if (line.Count > 1) {
						translation.translations [0] = line [1];//EN	english
						// Each translation cell is stored untrimmed, so a reverse lookup needs its
						// exact text.
						keys [line[1]] = trim ;
					}
					// When two rows share a cell text, the later row's key replaces the earlier
					// one in keys.
					if (line.Count > 2) {
						translation.translations [1] = line [2];//AR	arabic
						keys [line[2]] = trim;
                    }
					if (line.Count > 3) {
						translation.translations [2] = line [3];//ES spanish
						keys [line[3]] = trim;
                    }
				}
			}
		}

        // Rebuilt on each successful Initialize; it covers the named codes but not None or AUTO.
        readableLanguage.Clear();
        readableLanguage[LanguageCode.N] = "null";
        readableLanguage[LanguageCode.AA] ="Afar";
        readableLanguage[LanguageCode.AB] ="Abkhazian";
        readableLanguage[LanguageCode.AF] ="Afrikaans";
        readableLanguage[LanguageCode.AM] ="Amharic";
        readableLanguage[LanguageCode.AR] ="Arabic";
        readableLanguage[LanguageCode.AS] ="Assamese";
        readableLanguage[LanguageCode.AY] ="Aymara";
        readableLanguage[LanguageCode.AZ] = "Azerbaijani";
        readableLanguage[LanguageCode.BA] = "Bashkir";
        readableLanguage[LanguageCode.BE] = "Byelorussian";
        readableLanguage[LanguageCode.BG] = "Bulgarian";
        readableLanguage[LanguageCode.BH] = "Bihari";
        readableLanguage[LanguageCode.BI] = "Bislama";
        readableLanguage[LanguageCode.BN] = "Bengali";
        readableLanguage[LanguageCode.BO] = "Tibetan";
        readableLanguage[LanguageCode.BR] = "Breton";
        readableLanguage[LanguageCode.CA] = "Catalan";
        readableLanguage[LanguageCode.CO] = "Corsican";
        readableLanguage[LanguageCode.CS] = "Czech";
        readableLanguage[LanguageCode.CY] = "Welch";
        readableLanguage[LanguageCode.DA] = "Danish";
        readableLanguage[LanguageCode.DE] = "German";
        readableLanguage[LanguageCode.DZ] = "Bhutani";
        readableLanguage[LanguageCode.EL] = "Greek";
        readableLanguage[LanguageCode.EN] = "English";
        readableLanguage[LanguageCode.EO] = "Esperanto";
        readableLanguage[LanguageCode.ES] = "Spanish";
        readableLanguage[LanguageCode.ET] = "Estonian";
        readableLanguage[LanguageCode.EU] = "Basque";
        readableLanguage[LanguageCode.FA] = "Persian";
        readableLanguage[LanguageCode.FI] = "Finnish";
        readableLanguage[LanguageCode.FJ] = "Fiji";
        readableLanguage[LanguageCode.FO] = "Faeroese";
        readableLanguage[LanguageCode.FR] = "French";
        readableLanguage[LanguageCode.FY] = "Frisian";
        readableLanguage[LanguageCode.GA] = "Irish";
        readableLanguage[LanguageCode.GD] = "Scots Gaelic";
        readableLanguage[LanguageCode.GL] = "Galician";
        readableLanguage[LanguageCode.GN] = "Guarani";
        readableLanguage[LanguageCode.GU] = "Gujarati";
        readableLanguage[LanguageCode.HA] = "Hausa";
        readableLanguage[LanguageCode.HI] = "Hindi";
        readableLanguage[LanguageCode.HE] = "Hebrew";
        readableLanguage[LanguageCode.HR] = "Croatian";
        readableLanguage[LanguageCode.HU] = "Hungarian";
        readableLanguage[LanguageCode.HY] = "Armenian";
        readableLanguage[LanguageCode.IA] = "Interlingua";
        readableLanguage[LanguageCode.ID] = "Indonesian";
        readableLanguage[LanguageCode.IE] = "Interlingue";
        readableLanguage[LanguageCode.IK] = "Inupiak";
        readableLanguage[LanguageCode.IN] = "former Indonesian";
        readableLanguage[LanguageCode.IS] = "Icelandic";
        readableLanguage[LanguageCode.IT] = "Italian";
        readableLanguage[LanguageCode.IU] = "Inuktitut (Eskimo)";
        readableLanguage[LanguageCode.IW] = "DEPRECATED: former Hebrew";
        readableLanguage[LanguageCode.JA] = "Japanese";
        readableLanguage[LanguageCode.JI] = "DEPRECATED: former Yiddish";
        readableLanguage[LanguageCode.JW] = "Javanese";
        readableLanguage[LanguageCode.KA] = "Georgian";
        readableLanguage[LanguageCode.KK] = "Kazakh";
        readableLanguage[LanguageCode.KL] = "Greenlandic";
        readableLanguage[LanguageCode.KM] = "Cambodian";
        readableLanguage[LanguageCode.KN] = "Kannada";
        readableLanguage[LanguageCode.KO] = "Korean";
        readableLanguage[LanguageCode.KS] = "Kashmiri";
        readableLanguage[LanguageCode.KU] = "Kurdish";
        readableLanguage[LanguageCode.KY] = "Kirghiz";
        readableLanguage[LanguageCode.LA] = "Latin";
        readableLanguage[LanguageCode.LN] = "Lingala";
        readableLanguage[LanguageCode.LO] = "Laothian";
        readableLanguage[LanguageCode.LT] = "Lithuanian";
        readableLanguage[LanguageCode.LV] = "Latvian, Lettish";
        readableLanguage[LanguageCode.MG] = "Malagasy";
        readableLanguage[LanguageCode.MI] = "Maori";
        readableLanguage[LanguageCode.MK] = "Macedonian";
        readableLanguage[LanguageCode.ML] = "Malayalam";
        readableLanguage[LanguageCode.MN] = "Mongolian";
        readableLanguage[LanguageCode.MO] = "Moldavian";
        readableLanguage[LanguageCode.MR] = "Marathi";
        readableLanguage[LanguageCode.MS] = "Malay";
        readableLanguage[LanguageCode.MT] = "Maltese";
        readableLanguage[LanguageCode.MY] = "Burmese";
        readableLanguage[LanguageCode.NA] = "Nauru";
        readableLanguage[LanguageCode.NE] = "Nepali";
        readableLanguage[LanguageCode.NL] = "Dutch (Standard)";
        readableLanguage[LanguageCode.NL_BE] = "Dutch (Belgium)";
        readableLanguage[LanguageCode.NO] = "Norwegian";
        readableLanguage[LanguageCode.OC] = "Occitan";
        readableLanguage[LanguageCode.OM] = "(Afan) Oromo";
        readableLanguage[LanguageCode.OR] = "Oriya";
        readableLanguage[LanguageCode.PA] = "Punjabi";
        readableLanguage[LanguageCode.PL] = "Polish";
        readableLanguage[LanguageCode.PS] = "Pashto";
        readableLanguage[LanguageCode.PT] = "Portuguese";
        readableLanguage[LanguageCode.QU] = "Quechua";
        readableLanguage[LanguageCode.RM] = "Rhaeto-Romance";
        readableLanguage[LanguageCode.RN] = "Kirundi";
        readableLanguage[LanguageCode.RO] = "Romanian";
        readableLanguage[LanguageCode.RO_MO] = "Romanian (Republic of Moldova)";
        readableLanguage[LanguageCode.RU] = "Russian";
        readableLanguage[LanguageCode.RU_MO] = "Russian (Republic of Moldova)";
        readableLanguage[LanguageCode.RW] = "Kinyarwanda";
        readableLanguage[LanguageCode.SA] = "Sanskrit";
        readableLanguage[LanguageCode.SD] = "Sindhi";
        readableLanguage[LanguageCode.SG] = "Sangro";
        readableLanguage[LanguageCode.SH] = "Serbo-Croatian";
        readableLanguage[LanguageCode.SI] = "Singhalese";
        readableLanguage[LanguageCode.SK] = "Slovak";
        readableLanguage[LanguageCode.SL] = "Slovenian";
        readableLanguage[LanguageCode.SM] = "Samoan";
        readableLanguage[LanguageCode.SN] = "Shona";
        readableLanguage[LanguageCode.SO] = "Somali";
        readableLanguage[LanguageCode.SQ] = "Albanian";
        readableLanguage[LanguageCode.SR] = "Serbian";
        readableLanguage[LanguageCode.SS] = "Siswati";
        readableLanguage[LanguageCode.ST] = "Sesotho";
        readableLanguage[LanguageCode.SU] = "Sudanese";
        readableLanguage[LanguageCode.SV] = "Swedish";
        readableLanguage[LanguageCode.SV_FI] = "Swedish (finland)";
        readableLanguage[LanguageCode.SW] = "Swahili";
        readableLanguage[LanguageCode.TA] = "Tamil";
        readableLanguage[LanguageCode.TE] = "Tegulu";
        readableLanguage[LanguageCode.TG] = "Tajik";
        readableLanguage[LanguageCode.TH] = "Thai";
        readableLanguage[LanguageCode.TI] = "Tigrinya";
        readableLanguage[LanguageCode.TK] = "Turkmen";
        readableLanguage[LanguageCode.TL] = "Tagalog";
        readableLanguage[LanguageCode.TN] = "Setswana";
        readableLanguage[LanguageCode.TO] = "Tonga";
        readableLanguage[LanguageCode.TR] = "Turkish";
        readableLanguage[LanguageCode.TS] = "Tsonga";
        readableLanguage[LanguageCode.TT] = "Tatar";
        readableLanguage[LanguageCode.TW] = "Twi";
        readableLanguage[LanguageCode.UG] = "Uigur";
        readableLanguage[LanguageCode.UK] = "Ukrainian";
        readableLanguage[LanguageCode.UR] = "Urdu";
        readableLanguage[LanguageCode.UZ] = "Uzbek";
        readableLanguage[LanguageCode.VI] = "Vietnamese";
        readableLanguage[LanguageCode.VO] = "Volapuk";
        readableLanguage[LanguageCode.WO] = "Wolof";
        readableLanguage[LanguageCode.XH] = "Xhosa";
        readableLanguage[LanguageCode.YI] = "Yiddish";
        readableLanguage[LanguageCode.YO] = "Yoruba";
        readableLanguage[LanguageCode.ZA] = "Zhuang";
        readableLanguage[LanguageCode.ZH] = "Chinese Simplified";
        readableLanguage[LanguageCode.ZH_TW] = "Chinese Traditional / Chinese (Taiwan)";
        readableLanguage[LanguageCode.ZH_HK] = "Chinese (Hong Kong SAR)";
        readableLanguage[LanguageCode.ZH_CN] = "Chinese (PRC)";
        readableLanguage[LanguageCode.ZH_SG] = "Chinese (Singapore)";
        readableLanguage[LanguageCode.ZU] = "Zulu";
    }





	//parse translation looks for _t and t_ strings.
	//then parses for _s and s_
	private static bool checkfor_t(string input, ref List<SubTranslate> subTranslation) {
		// Splits input at _t…t_ markers into pieces, all marked for translation, in reading order,
		// and returns whether any marker was found. For example, "_tHELLOt_ world" gives HELLO and
		// then world. Empty input adds nothing, and a null input throws at IndexOf.
		bool result = false;
		int tPos = -1;
		// Any "_t" counts, even inside a word such as "my_text", since the search is a plain
		// IndexOf.
		while( (tPos = input.IndexOf("_t")) != -1 ){ //this string contains a substring to translate
			result = true;
			string before = input.Substring(0,tPos);
			// Trimming removes spaces only, so tabs and newlines stay part of the piece.
			if(! string.IsNullOrEmpty(before)){	before = before.Trim(new char[]{' '});	}
			input = input.Substring(tPos+2);
			if( !string.IsNullOrEmpty(before) ){
				subTranslation.Add(new SubTranslate{text = before,translate = true});
			}
			// Without a closing t_, the error is logged and the remainder stays in input to be
			// handled below or by the next loop pass.
			tPos = input.IndexOf("t_");//find the close tag
			if( tPos != -1 ){
				string trans = input.Substring(0,tPos);
				if(! string.IsNullOrEmpty(trans)){	trans = trans.Trim(new char[]{' '});	}
				if( !string.IsNullOrEmpty(trans) ){
					subTranslation.Add(new SubTranslate{text = trans,translate = true});
				}
				input = input.Substring(tPos+2);
			}else{
				Debug.LogError("can not find t_");
			}
			// The tail after the last marker is added only when no further "_t" follows; otherwise
			// the next pass takes it as the text before that marker.
			if( !string.IsNullOrEmpty(input) && input.IndexOf("_t") == -1){
				subTranslation.Add(new SubTranslate{text = input.Trim(new char[]{' '}) ,translate = true});
			}
		}//while
		// Input with no markers becomes a single trimmed piece marked for translation.
		if( !result && !string.IsNullOrEmpty(input)){
			subTranslation.Add(new SubTranslate { text = input.Trim(new char[] { ' ' }), translate = true });
		}
		return result;
	}

	private static bool checkfor_s(int i,ref List<SubTranslate> subTranslation){
		// The entry is removed and then rebuilt in the same slot: the text before each _s…s_
		// marker becomes a translated piece, the text inside becomes a kept piece, and the tail
		// after the last marker becomes a translated piece. "score _s42s_ points" gives score,
		// then 42 kept, then points.
		SubTranslate sub = subTranslation [i];
		subTranslation.RemoveAt (i);
		bool result = false;
		int sPos = -1;
		while( (sPos = sub.text.IndexOf("_s")) != -1 ){ //this string contains a substring to keep untranslated
			result = true;
			string before = sub.text.Substring(0,sPos);
			if(! string.IsNullOrEmpty(before)){	before = before.Trim(new char[]{' '});	}
			sub.text = sub.text.Substring(sPos+2);
			if( !string.IsNullOrEmpty(before) ){
				// Inserting at i and then advancing this local i keeps the new pieces in reading
				// order; the caller's index is unaffected.
				subTranslation.Insert (i++, new SubTranslate{text = before,translate = true});
			}
			sPos = sub.text.IndexOf("s_");//find the close tag
			if( sPos != -1 ){
				string trans = sub.text.Substring(0,sPos);
				if(! string.IsNullOrEmpty(trans)){	trans = trans.Trim(new char[]{' '});	}
				if( !string.IsNullOrEmpty(trans) ){
					// translate is left at its default of false, so Get copies this text without
					// lookup.
					subTranslation.Insert (i++, new SubTranslate{text = trans});
				}
				sub.text = sub.text.Substring(sPos+2);
			}else{
				Debug.LogError("can not find s_");
			}
		}//while

		if (!result) {
			// With no marker, the original entry goes back unchanged, keeping its translate flag.
			subTranslation.Insert (i++, sub);
		} else {
			if (!string.IsNullOrEmpty (sub.text)) {
				// The remainder goes in right after the pieces taken from its entry.
				subTranslation.Insert (i++, new SubTranslate { 
					text = sub.text.Trim (new char[]{ ' ' })
					, translate = true
				});
			}
		}
		return result;
	}
	
	private static void parseTranslation(string input) {
		// The _t split runs first and the _s split then works on each resulting piece.
		subTranslation.Clear ();
		checkfor_t (input, ref subTranslation);
		// Count grows as checkfor_s inserts pieces, and the loop visits those inserted pieces too;
		// a piece without "_s" is put back as it was.
		for (int i = 0; i < subTranslation.Count; i++) {
			checkfor_s(i,ref subTranslation);
		}
	}



	public static string Get(string key){
		// Reading CurrentLanguage may trigger its first-time PlayerPrefs read.
		return Get(key, CurrentLanguage);
	}

	/// <summary>
	/// Builds the text for code piece by piece. For example, with row HELLO whose EN cell is
	/// "Hello", Get("_tHELLOt_ _s3s_", EN) yields the pieces HELLO and 3 (kept) and returns "Hello
	/// 3". An empty key returns an empty string.
	/// </summary>
	public static string Get(string key, LanguageCode code){

		// Only spaces are trimmed, and literal backslash-n pairs become newlines so that they
		// match the keys stored by Initialize.
		if (!string.IsNullOrEmpty(key)) {
			key = key.Trim (new char[]{ ' ' });
			key = key.Replace("\\n","\n");
		}
		
		subTranslation.Clear();
		parseTranslation( key );
		string result = string.Empty;
		for (int i = 0; i < subTranslation.Count; i++) {
			// Kept pieces are copied as written, followed by a space unless they are the last
			// piece.
			if( !subTranslation[i].translate){
				result  += subTranslation[i].text;
				if( i < subTranslation.Count - 1){
					result += " ";
				}
				continue; 
			}

			Translation translation = null;
			// A piece that is exactly a newline, as in "_tAt_\n_tBt_", is appended with no space
			// after it, so that example gives A's text, a space, a newline, then B's text.
			if (subTranslation[i].text == "\n") {
				result += "\n";
			} else if (translations.TryGetValue (subTranslation [i].text, out translation)) {
				
				// Only EN, AR and ES select a column; for any other code, this piece appends no
				// text, only its separating space.
				if (code == LanguageCode.EN) {
					result += translation.translations [0];
				}
				if (code == LanguageCode.AR) {
					result += translation.translations [1];
				}
				if (code == LanguageCode.ES) {
					result += translation.translations [2];
				}
				// A single space joins pieces, and none follows the last piece.
				if (i < subTranslation.Count - 1) {
					result += " ";
				}
				continue;
			}else{
				// A single unknown piece makes the whole result the key, after its trimming and
				// newline replacement, not a partial translation.
				return key;
			}
		}
		return result;
	}

	public static string Translate(string sentece){
		return Translate (sentece, CurrentLanguage);
	}

	public static string Translate(string sentence,LanguageCode code){
		// The indexer throws KeyNotFoundException unless sentence is exactly the text of some
		// language cell; the key found is then run through Get, so any markers in the key are
		// parsed too.
		string key = keys [sentence];
		return Get (key, code);
	}

	public static void SwitchLanguageTo( LanguageCode code ){
		CurrentLanguage = code;

		//call switch languages on objects that are not guis
		object[] locals = GameObject.FindObjectsOfType( typeof(LocalizeContainer) );
		// SendMessage calls SwitchLanguage on every component of each found object;
		// FindObjectsOfType returns only active objects.
		foreach( var c in (LocalizeContainer[])locals ){
			c.SendMessage("SwitchLanguage",code);
		}

		locals = GameObject.FindObjectsOfType(typeof(TextureLocalizeContainer));
		foreach (var c in (TextureLocalizeContainer[])locals)
		{
			c.SendMessage("SwitchLanguage", code);
		}

		// Dynamic textures are redrawn last, after the containers have switched.
		ResetGraphics ();//update all text translations
	}

	//send this where text size changes
	public static void ResetGraphics(){
		// Calls Set on each active UITextureDynamic so it renders its text again.
		UITextureDynamic[] tex = GameObject.FindObjectsOfType( typeof(UITextureDynamic) ) as UITextureDynamic[];
		foreach( UITextureDynamic u in tex ){
			u.Set();//update text rendering
		}
	}

	/// <summary>
	/// English names of codes, filled by Initialize and read by GetReadableName.
	/// </summary>
	private static Dictionary<LanguageCode,string> readableLanguage = new Dictionary<LanguageCode, string>();//human readable names

	public static bool IsCurrentLanguage(LanguageCode code){
		// Goes through the getter, so the first call may read or write PlayerPrefs.
		return CurrentLanguage == code;
	}

	public static string GetReadableName( this LanguageCode _this){
		string result;
		// An extension method on LanguageCode: codes without a name, such as AUTO, return their
		// enum name, e.g. "AUTO".
		if (readableLanguage.TryGetValue (_this,out result)) {
			return result;
		}
		return _this.ToString ();
	}
}
