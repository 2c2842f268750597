/*
 * Declares an interface that takes a pending Stream task and an int and returns another Stream
 * task.
 */
using System.IO;
using System.Threading.Tasks;

namespace merged
{
    public interface Resource
    {
        System.Threading.Tasks.Task<
          System.IO.Stream
        > ToggleRegistry(
            System.Threading.Tasks.Task<
              System.IO.Stream
            > p0,
            int p1
        );
    }
}
