/*
 * Finds paths on a tile grid with a best-first search over pooled NODE objects, working a bounded
 * number of steps per call so that one search can be spread over several frames. StartPath (A*) or
 * StartDijPath (Dijkstra toward several targets) sets up OPEN and CLOSED lists, each with a
 * sentinel head. Each PorcessCalculation call then expands up to 500 nodes: it takes the lowest-f
 * node from OPEN, generates its eight neighbours, and reports through the stored callback once a
 * target is reached or OPEN runs empty. The calls must come in this order: Init, InitAstarTileMap,
 * a Start method, PorcessCalculation until it returns true, then FreePath to hand the nodes back
 * to the IcAstarPath pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



	
	public class IcGridPath
	{
        public const int TILESIZE = 1;

        /// <summary>
        /// Sentinel head; the real entries start at NextNode and are kept in ascending f order.
        /// </summary>
        private NODE m_OPEN;                    // open requires  OPEN序列
		/// <summary>
		/// Sentinel head of the expanded nodes; new entries are pushed at the front.
		/// </summary>
		private NODE m_CLOSED;					// closed requires  CLOSED序列
        /// <summary>
        /// Following Parent from here walks the path; for A* it runs from the start tile to the
        /// destination, because the search grows out from the destination.
        /// </summary>
        private NODE m_PATH;                    // m_path upon success (found目标点的上一个节点 即路径节点的倒数第二个节点)

        /// <summary>
        /// Sentinel head of the explicit stack that PropagateDown uses in place of recursion.
        /// </summary>
        private STACK m_Stack;
        private bool m_isPath;

        private IcGridGraph m_gridGraph;

        public IcGridPath m_next;
        public IcGridPath m_prev;

        private int m_sx, m_sy, m_dx, m_dy;
        /// <summary>
        /// For A* this holds the start tile's number, because the search begins at the destination
        /// and ends when it reaches the start.
        /// </summary>
        private int m_TileNumDest;

        // for dijkstra 和 astar 区别
        private stDijPathTarget m_foundTarget;
        // 寻路状态
        public IcPathStatus m_status;
        private eAstarPathType m_pathType;
        // 用于Dij寻路的多个终点
        private List<stDijPathTarget> m_targets;

        public IcGridPath()
        {

        }

        private event IcAstarPath.OnPathComplete m_onPathComplete;

        
        public void Init()
		{
			m_OPEN = null;
			m_CLOSED = null;
			m_PATH = null;
			
			// Only the stack sentinel is taken here; the OPEN and CLOSED heads come from the Start
			// methods.
			m_Stack = IcAstarPath.Instance().GetNewStack();
			m_isPath = false;

            m_next = null;

            m_onPathComplete = null;
            m_status = IcPathStatus.init;

            m_foundTarget = null;
        }


        public bool InitAstarTileMap(IcGridGraph gridGraph)
        {
            if (gridGraph == null)
            { return false; }

            m_gridGraph = gridGraph;

            return true;
        }

        public			bool	ReachedGoal()
		{
			// With no path or no current node, the walk counts as finished; otherwise the goal is
			// the node with no Parent, which is the tile the search was seeded with.
			if (!m_isPath || m_PATH == null)
				return true;
			return (m_PATH.Parent == null);
		}

		public			void	PathNextNode()
		{
			// Moves one step along the Parent chain; check ReachedGoal first, since past the end
			// m_PATH becomes null and NodeGetX would throw.
			m_PATH = m_PATH.Parent;
		}

        public int NodeGetX()
        { return m_PATH.x; }

        public int NodeGetY()
        { return m_PATH.y; }

        private int	 TileNum(int x, int y)
		{
            return m_gridGraph.TileNum(x, y);
		}


        private bool FreeTile(int x, int y)
        {
            return m_gridGraph.FreeTile(x, y);            
        }

		public void FreePath()
		{
			FreeNodes();

            m_targets = null;
		}

		private void FreeNodes()
		{
			FreeNodes(m_OPEN);
			m_OPEN = null;

			FreeNodes(m_CLOSED);
			m_CLOSED = null;
		}

		private void FreeNodes(NODE list)
		{
			if (list == null)
				return;

			NODE Dummy1 = list;	// traveling node pointer
			NODE Dummy2 = null;

			// Dummy1 is moved to NextNode before the node goes back to the pool, so the walk can
			// go on after DeleteNode.
			while (Dummy1 != null)
			{
				Dummy2 = Dummy1;
				Dummy1 = Dummy2.NextNode;

				IcAstarPath.Instance().DeleteNode(Dummy2); ;
			}
		}

		private NODE ReturnBestNode()
		{
			// ReturnBestNode pops off the first Node from the m_OPEN
			// Node queue.  It has the lowest m_f (sum of g+h) value.  it
			// pushes this Node onto the m_CLOSED queue (since it has by defn. now
			// had its successors generated) and returns the Node ptr so we can
			// generate its successor nodes.

			if (m_OPEN.NextNode == null)		// no Nodes on OPEN queue?
				return (NODE)null;

			// Unlinks the head of OPEN, which has the lowest f, and pushes it on the front of
			// CLOSED in constant time.
			NODE Dummy = m_OPEN.NextNode;
			m_OPEN.NextNode = Dummy.NextNode;
			Dummy.NextNode = m_CLOSED.NextNode;
			m_CLOSED.NextNode = Dummy;

			return (Dummy);
		}

		private void GenerateSuccessors(NODE BestNode, int dx, int dy)
		{
			// there are 8 possible successors to test

			// try left up diagonal
			int nx, ny;
			
			nx = BestNode.x - 1;
			ny = BestNode.y - 1;
			if (FreeTile(nx, ny))
			{
				GenerateSucc(BestNode, nx, ny, dx, dy);
			}
			nx = BestNode.x;
			ny = BestNode.y - 1;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);

			nx = BestNode.x + 1;
			ny = BestNode.y - 1;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);

			nx = BestNode.x + 1;
			ny = BestNode.y;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);

			nx = BestNode.x + 1;
			ny = BestNode.y + 1;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);

			nx = BestNode.x;
			ny = BestNode.y + 1;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);

			nx = BestNode.x - 1;
			ny = BestNode.y + 1;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);

			nx = BestNode.x - 1;
			ny = BestNode.y;
			if (FreeTile(nx, ny))
				GenerateSucc(BestNode, nx, ny, dx, dy);
		}

		private void GenerateSucc(NODE BestNode, int x, int y, int dx, int dy)
		{
			int g, number;
			NODE gptr;
			int child;

			// Every step adds 1 to g, diagonals included. Example: with BestNode.g 2 and a tile
			// (5,3) aimed at (1,1), g = 3, h = 4 + 2 = 6 and f = 9.
			g = BestNode.g + 1;

			number = TileNum(x, y);
			
			// check if Successor current1y on OPEN or CLOSED queue
			if ((gptr = CheckOPEN(number)) != null)
			{
				// find free parent link
				child = 0;
				// The link goes into the first empty slot of the eight child slots.
				while (child < 8)
				{
					if (BestNode.Child[child] == null)
						break;
					child++;
				}

				BestNode.Child[child] = gptr;

				if (g < gptr.g)
				{
					// if so, update parent pointer and g
					gptr.Parent = BestNode;
					gptr.g = g;
					gptr.f = g + gptr.h;
				}
			}
			else if ((gptr = CheckCLOSED(number)) != null)
			{
				// find free parent link
				child = 0;
				while (child < 8)
				{
					if (BestNode.Child[child] == null)
						break;
					child++;
				}

				BestNode.Child[child] = gptr;

				// A closed node that gets a shorter route must pass the saving on to the
				// descendants already linked under it, which PropagateDown does.
				if (g < gptr.g)
				{
					// if so, update parent pointer and depth
					gptr.Parent = BestNode;
					gptr.g = g;
					gptr.f = g + gptr.h;

					// need to propagate new depth to children of SUCCESSOR
					PropagateDown(gptr);

				}
			}
			else
			{
				// generate a new Node
				gptr = IcAstarPath.Instance().GetNewNode();

				// A new tile gets the current node as parent and h toward (dx,dy), then goes into
				// OPEN in f order.
				gptr.Parent = BestNode;
				gptr.g = g;
				gptr.h = CalcH(x, y, dx, dy);
				gptr.f = g + gptr.h;
				gptr.x = x;
				gptr.y = y;
				gptr.NodeNum = number;

				Insert(gptr);

				// find free parent link
				child = 0;
				while (child < 8)
				{
					if (BestNode.Child[child] == null)
						break;
					child++;
				}

				BestNode.Child[child] = gptr;
			}
		}

		private NODE CheckOPEN(int tilenum)
		{
			NODE Dummy;

			// Linear scan by tile number, so the cost grows with the length of the list.
			for (Dummy = m_OPEN.NextNode; Dummy != null; Dummy = Dummy.NextNode)
			{
				if (Dummy.NodeNum == tilenum)
					return Dummy;
			}

			return null;
		}

		private NODE CheckCLOSED(int tilenum)
		{
			NODE Dummy;

			for (Dummy = m_CLOSED.NextNode; Dummy != null; Dummy = Dummy.NextNode)
			{
				if (Dummy.NodeNum == tilenum)
					return Dummy;
			}

			return null;
		}

		private void Insert(NODE Successor)
		{
			// insert Successor on OPEN list such that
			// OPEN list is sorted by increasing f values

			if (m_OPEN.NextNode == null)
			{
				m_OPEN.NextNode = Successor;
				return;
			}
			else
			{
				int fvalue = Successor.f;

				NODE Old = m_OPEN;
				NODE Dummy = m_OPEN.NextNode;
				// The loop stops at the first node whose f is not smaller, so a new node goes
				// ahead of existing nodes with equal f: inserting f=5 into 3,5,7 gives 3, new 5,
				// 5, 7.
				while (((Dummy) != null) && (Dummy.f < fvalue))
				{
					Old = Dummy;
					Dummy = Dummy.NextNode;
				}

				Successor.NextNode = Dummy;
				Old.NextNode = Successor;

			}
		}

		void PropagateDown(NODE Old)
		{
			// This first pass handles Old's direct children; each child whose g drops is pushed,
			// so the loop below checks that child's own children.
			int g = Old.g;

			for (int child = 0; child < 8; child++)
			{
				NODE gptr = Old.Child[child];
				if (gptr == null)
					break;

				// Only a strictly shorter route is taken (parent g + 1 below the child's g), which
				// also ends the walk at children that already have their best g.
				if (g + 1 < gptr.g)
				{
					gptr.g = g + 1;
					gptr.f = gptr.g + gptr.h;
					gptr.Parent = Old;
                    Push(gptr); // push this kid onto the stack if it exists
                }
			}

			/*
				loop until the stack is empty.  The Stack
				always holds the next Node to update. Write
				it this way to remove tail end recursion
				*/
			while (m_Stack.NextStackPtr != null)
			{
				NODE Parent = Pop();	// grab Node off the stack

				for (int child = 0; child < 8; child++)
				{
					NODE gptr = Parent.Child[child];
					if (gptr == null)
						break;

					if (Parent.g + 1 < gptr.g)
					{
						gptr.g = Parent.g + 1;
						gptr.f = gptr.g + gptr.h;
						gptr.Parent = Parent;
						Push(gptr); // push this kid onto the stack if it exists

					}
				}
			}
		}

		/*
	STACK Support Routines
	*/
		void Push(NODE Node)
		{
            // Stack cells come from the IcAstarPath pool and go back to it in Pop.
            STACK Dummy = IcAstarPath.Instance().GetNewStack();
			Dummy.NodePtr = Node;
			Dummy.NextStackPtr = m_Stack.NextStackPtr;
			m_Stack.NextStackPtr = Dummy;
		}

		NODE Pop()
		{
			NODE Node;

			// Pop assumes the stack is not empty; the while loop in PropagateDown checks
			// NextStackPtr before each call.
			STACK Dummy = m_Stack.NextStackPtr;
			Node = Dummy.NodePtr;
			m_Stack.NextStackPtr = Dummy.NextStackPtr;

            IcAstarPath.Instance().DeleteStack(Dummy);

            return Node;
		}

        public List<Vector2> GetPathList()
        {
            List<Vector2> retList = new List<Vector2>();

            // Walks the Parent links from the found node; for A* this gives the tiles from the
            // start to the destination, both ends included.
            NODE Dummy = m_PATH; // start at end of path
            while (Dummy != null)
            {
                int sx = Dummy.x;
                int sy = Dummy.y;

                retList.Add(new Vector2(sx, sy));

                Dummy = Dummy.Parent;
            }

            return retList;
        }

        public bool StartPath(int sx, int sy, int dx, int dy, IcAstarPath.OnPathComplete callback)
        {
            if (callback == null)
            { return false; }

            // A rejected call returns false without touching any state; same-tile requests and
            // blocked endpoints are rejected too.
            if ((!m_gridGraph.IsInBound(sx, sy)) || (!m_gridGraph.IsInBound(dx, dy)))
            { return false; }

            if (TileNum(sx, sy) == TileNum(dx, dy))
            { return false; }

            if (!m_gridGraph.FreeTile(sx, sy) || !m_gridGraph.FreeTile(dx, dy))
            { return false; }

            m_pathType = eAstarPathType.Astar;

            m_sx = sx;
            m_sy = sy;
            m_dx = dx;
            m_dy = dy;

            m_onPathComplete = callback;

            StartFindPath();

            return true;
        }
        /********************************************************/
        private int CalcH(int sx, int sy, int dx, int dy)
        {
            // Dijkstra uses h = 0, so f equals g and nodes leave OPEN in order of step count.
            if (m_pathType == eAstarPathType.Dijkstra)
            { return 0; }

            // Example: from (2,7) to (5,3) gives |2-5| + |7-3| = 7.
            return Math.Abs(sx - dx) + Math.Abs(sy - dy);       // h(n) 距离函数
        }
        private void StartFindPath()
        {
            m_status = IcPathStatus.processing;

            // The search runs from the destination to the start: m_TileNumDest is the start tile
            // and the seed node below is the destination, so the Parent chain later reads forward.
            m_TileNumDest = TileNum(m_sx, m_sy);

            m_OPEN = IcAstarPath.Instance().GetNewNode();
            m_CLOSED = IcAstarPath.Instance().GetNewNode();

            NODE Dummy = IcAstarPath.Instance().GetNewNode();
            Dummy.g = 0;
            // h is the Manhattan distance between the two ends, the same value in either
            // direction.
            Dummy.h = CalcH(m_sx, m_sy, m_dx, m_dy);
            Dummy.f = Dummy.g + Dummy.h;
            Dummy.NodeNum = TileNum(m_dx, m_dy);
            Dummy.x = m_dx;
            Dummy.y = m_dy;

            m_OPEN.NextNode = Dummy;
        }

        /********************************************************/
        private bool IsTargetSatisfied(NODE node)
        {
            switch (m_pathType)
            {
                case eAstarPathType.Astar:
                    return node.NodeNum == m_TileNumDest;
                case eAstarPathType.Dijkstra:
                    {
                        // All targets share one search, and the first match in list order is
                        // recorded for the callback.
                        for (int index = 0; index < m_targets.Count; index ++)
                        {
                            if (node.NodeNum == m_targets[index].nodeNum)
                            {
                                // 返回找到的目标
                                m_foundTarget = m_targets[index];
                                return true;
                            }
                        }
                    }
                    break;
            }

            return false;
        }
        public bool PorcessCalculation()
        {
            NODE bestNode = null;

            // At most 500 nodes are expanded per call; false means the search is still running and
            // the method must be called again.
            for (int i = 0; i < 500; i++)
            {
                // An empty OPEN means every reachable tile was expanded without meeting a target.
                bestNode = ReturnBestNode();
                if (bestNode == null)
                {
                    m_status = IcPathStatus.failed;
                    OnPathComplete();

                    return true;
                }

                if (IsTargetSatisfied(bestNode))
                {
                    m_status = IcPathStatus.OK;
                    m_PATH = bestNode;
                    OnPathComplete();

                    return true;
                }

                // Successors are aimed at the start point: A* targets it (see StartFindPath), and
                // for Dijkstra the h this feeds is 0.
                GenerateSuccessors(bestNode, m_sx, m_sy);
            }

            return false;
        }
        private void OnPathComplete()
        {
            // The callback's first argument is true on failure; a failed Dijkstra search still
            // passes the first target.
            if (m_status == IcPathStatus.failed)
            {
                switch (m_pathType)
                {
                    case eAstarPathType.Astar:
                        m_onPathComplete(true, null, null, null);
                        break;
                    case eAstarPathType.Dijkstra:
                        m_onPathComplete(true, null, null, m_targets[0]);
                        break;
                }
                
            }
            else
            {
                switch (m_pathType)
                {
                    case eAstarPathType.Astar:
                        {
                            List<Vector2> pathList = GetPathList();
                            // Both the raw tile path and the list smoothed by
                            // IcPathModifier.SmoothMy go to the callback.
                            List<Vector2> smothList = IcPathModifier.SmoothMy(pathList, m_gridGraph);
                            m_onPathComplete(false, pathList, smothList, null);
                        }
                        break;
                    case eAstarPathType.Dijkstra:
                        {
                            // A Dijkstra result carries only the target that was reached, not a
                            // tile list.
                            m_onPathComplete(false, null, null, m_foundTarget);
                        }
                        break;
                }
            }
        }

        public bool StartDijPath(int sx, int sy, List<stDijPathTarget> targets, IcAstarPath.OnPathComplete callback)
        {
            // A call needs a callback and at least one target. Only the start is checked for
            // bounds and a free tile; targets are matched by tile number later.
            if ((callback == null) || (targets == null) || (targets.Count < 1))
            { return false; }

            if (!m_gridGraph.IsInBound(sx, sy))
            { return false; }

            if (!m_gridGraph.FreeTile(sx, sy))
            { return false; }

            m_pathType = eAstarPathType.Dijkstra;

            m_sx = sx;
            m_sy = sy;
            // There is no single destination; m_dx and m_dy only feed CalcH, which returns 0 for
            // Dijkstra.
            m_dx = 0;
            m_dy = 0;

            m_onPathComplete = callback;
            m_targets = targets;

            StartFindDijPath();

            return true;
        }

        /********************************************************/
        
        private void StartFindDijPath()
        {
            m_status = IcPathStatus.processing;
            
            m_OPEN = IcAstarPath.Instance().GetNewNode();
            m_CLOSED = IcAstarPath.Instance().GetNewNode();

            NODE Dummy = IcAstarPath.Instance().GetNewNode();
            Dummy.g = 0;
            Dummy.h = CalcH(m_sx, m_sy, m_dx, m_dy);
            Dummy.f = Dummy.g + Dummy.h;
            // Unlike A*, the Dijkstra search seeds OPEN with the start tile and grows outward
            // until a target tile is taken from OPEN.
            Dummy.NodeNum = TileNum(m_sx, m_sy);
            Dummy.x = m_sx;
            Dummy.y = m_sy;

            m_OPEN.NextNode = Dummy;
        }
    }
