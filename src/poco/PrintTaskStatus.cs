/*
 * The states of a print task, as the server numbers them.
 */
namespace BelleRel.poco
{
    enum PrintTaskStatus
    {
        IN_QUEUE = 1,
        IS_WAITING = 2,
        IS_RUNNING = 3,
        IS_FINISH = 4,
        IS_READ = 5,
        IS_ERROR = 6
    }
}
