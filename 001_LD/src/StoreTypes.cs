/// <summary>
/// Store markets and payment channels, each with explicit numeric values.
/// </summary>
public enum Market {
	GOOGLE = 0,
	TSTORE = 1,
	NAVER = 2,
	GOOGLE_BETA = 3,
	MYCARD = 4,
	APP_STORE = 5,
}

public enum PaymentType {
	STORE = 0,
	AGENCY = 1,
}
