/*
 * Explicit language codes from StringName = 0 to ChineseTw = 3, with Unknow = -1 meaning no
 * language.
 */
namespace Keplerth
{
    public enum LanguageType
    {
        Unknow = -1,
        StringName = 0,
        Chinese = 1,
        English = 2,
        ChineseTw = 3
    }
}
