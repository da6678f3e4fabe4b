/// <summary>
/// Caches the locale check for one permitted-language string. The first read of IsPermitLanguage
/// runs the check and stores the result. Reset clears the cache, so the next read runs the check
/// again.
/// </summary>
public class PermitLanguage
{
    private string permitLanguage = "";
    private bool isCheckedPermitLanguage = false;
    private bool isPermitLanguage = false;

    public PermitLanguage(string language)
    {
        permitLanguage = language;
        isCheckedPermitLanguage = false;
        isPermitLanguage = false;
    }

    public bool IsPermitLanguage
    {
        get
        {
            // Once checked, the stored result is returned with no new check, even if the current
            // locale changes later, until Reset is called.
            if (isCheckedPermitLanguage)
            {
                return isPermitLanguage;
            }

            isPermitLanguage = CommonUtilBase.CheckPermitLocale(permitLanguage);
            isCheckedPermitLanguage = true;
            return isPermitLanguage;
        }
    }

    public void Reset()
    {
        isCheckedPermitLanguage = false;
        isPermitLanguage = false;
    }
}
