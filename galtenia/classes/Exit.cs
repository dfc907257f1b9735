/*
 * Interface declaring one parameterless closeapp method and leaving its behavior to each
 * implementer.
 */
namespace galtenia.classes
{
    public interface Exit
    {
        void closeapp();
    }


}
