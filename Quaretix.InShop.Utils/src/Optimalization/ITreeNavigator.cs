namespace Quaretix.InShop.Utils.Optimalization
{
    /// <summary>
    /// Chooses branches along one path of a decision tree at a time. StepIn descends into the
    /// chosen branch and tells how many branches the next node has; 0 ends the path there.
    /// </summary>
    public interface ITreeNavigator
    {
        void StartNewPath();
        IBranch SelectBranch();
        IBranch SelectBranch(int index);
        void StepIn(IBranch branch, int branches, int option);
        void StepIn(IBranch branch, int branches);
    }
}
