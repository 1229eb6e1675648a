/*
 * An enum of three environments: Development (0), Staging (1), Production (2).
 */
namespace Ruzzle
{
    public enum EnvironmentType
    {
        Development,
        Staging,
        Production,
    }
}
