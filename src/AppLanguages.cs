/// <summary>
/// Languages the app ships texts and title art for. English is the fallback for any other.
/// </summary>
public enum AppLanguages {English, French, Brazilian, Spanish, Chinese, Japanese, German, Italian};
