/// <summary>
/// Groups string key constants by screen: rate box, menu, shop and options. Being const, each value
/// is copied into the code that uses it, so changing a value means rebuilding those callers too.
/// </summary>
public class TextLanguageConst
{
	//ratebox
	public const string RATEBOX_TITLE			= "helpus";
	/// <summary>
	/// Same value as RATEUS_BUTTON, so both name one key; editing only one splits them.
	/// </summary>
	public const string RATEBOX_MESSAGE			= "help_rateus";
	public const string RATEBOX_RATE			= "ratebox_rate";
	public const string RATEBOX_LATER			= "ratebox_later";
	public const string RATEBOX_REJECTBUTTON	= "ratebox_reject";
	//menu
	public const string LANGUAGE		= "language";
	public const string OPTIONS			= "options";
	public const string BACK			= "back";
	public const string QUIZ			= "quiz";
	public const string PLAY			= "play";
	public const string EXIT			= "exit";
	public const string MENU			= "menu";
	public const string RATEUS_MENU		= "rateus_menu";
	public const string RATEUS_BUTTON	= "help_rateus";
	/// <summary>
	/// Same value as RATEBOX_TITLE in the rate box group.
	/// </summary>
	public const string HELPUS			= "helpus";
	public const string HINTS_ON		= "hints_on";
	public const string HINTS_OFF		= "hints_off";
	public const string OUR_APPS		= "our_apps";
	//shop
	public const string UNLOCK_SCENES			= "unlock_scenes_content";
	public const string UNLOCK_SCENES_TITLE		= "unlock_scenes_title";
	public const string INSTALL					= "install";
	//options
	public const string MISSING_TTS		= "text_tts";
}
