/*
 * Lists the showcase widget steps, from collection selection to outfit assignment.
 */
namespace Fashionista.GUI.Widgets
{
    public enum ShowcaseWidgetStates
    {
        CollectionSelection,
        ModelSelection,
        ModelsConfirmation,
        OutfitAssignment
    }
}
