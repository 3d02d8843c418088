/*
 * Defines fixed integer length limits for project and subproject numbers, work type, developer,
 * address, site address, user field, house name and notes.
 */
namespace Origin.iJob2.Model
{
    public class Consts
    {
        public const int MaxProjectNoLength = 20;
        public const int MaxSubProjectNoLength = 20;
        public const int MaxWorkTypeLength = 100;
        public const int MaxDeveloperLen = 50;
        public const int MaxAddressLen = 255;
        public const int MaxSiteAddressLen = 255;
        public const int MaxUserFieldLen = 10;
        public const int MaxHouseNameLen = 100;
        public const int MaxNotesLen = 255;
    }
}
