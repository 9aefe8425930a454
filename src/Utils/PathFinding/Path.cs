using System;
using System.Collections.Generic;

namespace DorneBex.Utils.PathFinding
{
	/// <summary>
	/// A* search over any node graph that exposes its neighbours.
	/// </summary>
	public static class Path
	{
		/// <summary>
		/// The shortest path from start to goal, both included, through nodes that carry none of
		/// the block flags. The goal itself is always enterable (for example the hive tile).
		/// Every step costs in_Distance between the two nodes, which is also the estimate to the
		/// goal. Gives an empty list when the goal cannot be reached.
		/// </summary>
		public static List<T> FindPath<T>(T in_Start, T in_Goal, int in_BlockFlags, Func<T, T, float> in_Distance) where T : class, IHasNeighbours<T>
		{
			List<T> path = new List<T>();
			if (in_Start == null || in_Goal == null)
			{
				return path;
			}

			List<T> open = new List<T> { in_Start };
			HashSet<T> closed = new HashSet<T>();
			Dictionary<T, T> cameFrom = new Dictionary<T, T>();
			Dictionary<T, float> costs = new Dictionary<T, float> { { in_Start, 0f } };

			while (open.Count > 0)
			{
				// The open node with the lowest cost plus estimate; the earliest wins a tie.
				T current = open[0];
				float best = costs[current] + in_Distance(current, in_Goal);
				for (int i = 1; i < open.Count; i++)
				{
					float score = costs[open[i]] + in_Distance(open[i], in_Goal);
					if (score < best)
					{
						best = score;
						current = open[i];
					}
				}

				if (current == in_Goal)
				{
					for (T node = in_Goal; node != null; node = cameFrom.ContainsKey(node) ? cameFrom[node] : null)
					{
						path.Insert(0, node);
					}
					return path;
				}

				open.Remove(current);
				closed.Add(current);

				List<T> next = new List<T>(current.Neighbours(in_BlockFlags));
				foreach (T neighbour in current.Neighbours(0))
				{
					if (neighbour == in_Goal && !next.Contains(neighbour))
					{
						next.Add(neighbour);
					}
				}

				foreach (T neighbour in next)
				{
					if (closed.Contains(neighbour))
					{
						continue;
					}
					float cost = costs[current] + in_Distance(current, neighbour);
					if (!costs.ContainsKey(neighbour) || cost < costs[neighbour])
					{
						costs[neighbour] = cost;
						cameFrom[neighbour] = current;
						if (!open.Contains(neighbour))
						{
							open.Add(neighbour);
						}
					}
				}
			}
			return path;
		}
	}
}
