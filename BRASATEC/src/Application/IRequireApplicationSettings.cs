/*
 * Lets an application settings object be supplied through a write-only property.
 */
namespace BRASATEC.Application
{
    public interface IRequireApplicationSettings
    {
        IApplicationSettings ApplicationSettings
        {
            set;
        }
    }
}
