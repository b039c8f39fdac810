/*
 * Callback contract with one parameterless method that signals a data event.
 */
namespace UserInterface.GUI.OBD
{
    public interface IDataEventCallback
    {
        void getDataEvent();
    }
}
