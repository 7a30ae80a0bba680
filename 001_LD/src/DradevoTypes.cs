/// <summary>
/// Enumerations for profile views, server kinds, game languages, log levels, server environments
/// and session states, each with explicit values. The profile-view and language enums start at 1,
/// so their default value, 0, names no member.
/// </summary>
public enum DradevoProfileViewType {
	DradevoProfileUserInfo = 1,
	DradevoProfileAdGames = 2,
	DradevoProfileManageAccount = 3,
	DradevoProfileSettings = 4,
	DradevoProfileSupportCenter = 5,
	DradevoProfileEULA = 6,
}

public enum DradevoServerType {
	ACCOUNT_SERVER = 0,
	CONTENTS_SERVER = 1,
	BILLING_SERVER = 2,
	PUSH_SERVER = 3,
	SYS_SERVER = 4,
}

public enum LanguageType {
	GAME_LANG_EN = 1,
	GAME_LANG_KO = 2,
	GAME_LANG_JA = 3,
	GAME_LANG_CN = 4,
	GAME_LANG_TW = 5,
	GAME_LANG_DE = 6,
	GAME_LANG_FR = 7,
}

public enum LogLevel {
	TEST_MODE = 0,
	DEBUG = 1,
	RELEASE = 2,
}

public enum ServerInfo {
	SANDBOX = 0,
	REVIEW = 1,
	LIVE = 2,
}

public enum SessionState {
	ACCESS = 0,
	ACCESS_FAILED = 1,
	OPEN = 2,
	TOKEN_REISSUED = 3,
	CLOSED = 4,
	WITHDRAW = 5,
	JOIN = 6,
}
