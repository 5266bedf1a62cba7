/*
 * An interface requiring two parameterless void methods, loadInEditor and unloadToPath, that
 * implementing types must supply.
 */
namespace CommonCode
{
    public interface IRefRes
    {
        void loadInEditor();
        void unloadToPath();
    }
}
