/*
 * Declares a system component type that adds no members to ASystemComponent.
 */
namespace ElveZa
{
    public class AColumnManagerComponent : ASystemComponent
    {

    }
}
