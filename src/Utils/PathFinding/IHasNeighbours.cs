using System.Collections.Generic;

namespace DorneBex.Utils.PathFinding
{
    /// <summary>
    ///     Exposes the neighbours of a node to the A Star pathfinder.
    /// </summary>
    /// <typeparam name="N"> The node type. </typeparam>
    public interface IHasNeighbours<N>
    {
        /// <summary>
        /// Gets the neighbours of this node.
        /// </summary>
        /// <param name="in_BlockFlags"> The block flags. </param>
        /// <returns> The resulting collection of nodes, which are reachable from the current node. </returns>
        IEnumerable<N> Neighbours(int in_BlockFlags);
    }
}
