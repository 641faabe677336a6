// Stand-in for the CustomizationMenu package: ConversationManager only names its namespace, so it holds just this marker type.
namespace CustomizationMenu
{
    public static class CustomizationMenuMarker
    {
    }
}
