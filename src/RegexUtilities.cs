/*
 * Checks whether a string is in e-mail format. First, domainMapper converts the domain after the
 * first @ to ASCII with IdnMapping and sets the invalid flag if that fails. Then the whole string
 * is matched against the pattern. Any exception in either step returns false.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class RegexUtilities
{
    bool invalid = false;

    /// <summary>
    /// IsValidEmail goes through this one instance, so every static call uses the same invalid
    /// field.
    /// </summary>
    static public RegexUtilities util = new RegexUtilities();

    static public bool IsValidEmail(string strIn)
    {
        return util.isValidEmail(strIn);

    }

    public bool isValidEmail(string strIn)
    {
        // Cleared on each call because domainMapper only ever sets it.
        invalid = false;
        if (String.IsNullOrEmpty(strIn))
            return false;

        // Use IdnMapping class to convert Unicode domain names.
        try
        {
            // (@)(.+)$ matches from the first @ to the end, so group 2 is the whole domain,
            // including any further @.
            strIn = Regex.Replace(strIn, @"(@)(.+)$", this.domainMapper);
        }
        catch (Exception )
        {
            return false;
        }

        if (invalid)
            return false;

        // Return true if strIn is in valid e-mail format.
        try
        {
            // The local part is either a quoted string or characters that start and end with a
            // letter or digit, with no two dots in a row. The domain is either a bracketed
            // four-number address or dot-separated labels ending in a label of 2 to 24 characters.
            return Regex.IsMatch(strIn,
                   @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                   @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                   RegexOptions.IgnoreCase);
        }
        catch (Exception )
        {
            return false;
        }
    }

    private string domainMapper(Match match)
    {
        // IdnMapping class with default property values.
        IdnMapping idn = new IdnMapping();

        string domainName = match.Groups[2].Value;
        try
        {
            domainName = idn.GetAscii(domainName);
        }
        catch (ArgumentException )
        {
            invalid = true;
        }
        // Rejoins @ with the converted domain. On failure the original domain is kept, but invalid
        // makes the caller return false.
        return match.Groups[1].Value + domainName;
    } 
}
