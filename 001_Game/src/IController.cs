/*
 * Contract the controller singleton fulfils: it shows and hides controls on layers of the model
 * set through SetModel and gives random numbers.
 */
using Controls;

namespace Game
{
    public interface IController
    {
        void SetModel(IModel model);
        LayerManager LayerManager { get; }
        float Random { get; }
        ToolBoxState ToolBoxState { get; set; }
        BuildingClass SelectedBuildingClass { get; set; }
        void ShowControl(Control control, LayerID layer);
        void HideControl(Control control, LayerID layer);
        void ClosePanel(Control control, LayerID layer);
    }
}
