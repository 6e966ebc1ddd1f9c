/*
 * Scene-graph node holding position, rotation, scale, anchor and size, a z-ordered child list and
 * a parent link. Property setters mark a cached affine transform dirty, and NodeToParentTransform
 * rebuilds it on demand. The world and node-to-node conversions chain those local transforms up
 * the parent links. Visit applies Transform, then visits negative-z children, then draws the node,
 * then visits the remaining children. OnEnter and OnExit recurse through children and resume or
 * pause the node's action group, and RunAction starts actions paused while the node is not
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cocos2d
{
    class CocosNode
    {
        protected CGPoint anchorPoint;
        protected CGSize contentSize;
        protected bool isTransformDirty;
        protected CGAffineTransform transform;
        /// <summary>
        /// InputChild keeps this list sorted by ZOrder in ascending order, and Visit relies on that
        /// order.
        /// </summary>
        protected List<CocosNode> children = new List<CocosNode>();
        protected float rotation;
        protected float scaleX;
        protected float scaleY;
        protected CGPoint position;

        /// <summary>
        /// New nodes get Tag -1 and ZOrder 0, which the one-argument AddChild reuses.
        /// RelativeAnchorPoint starts true; Layer turns it off.
        /// </summary>
        public CocosNode()
        {
            this.IsRunning = false;
            this.ScaleX = this.ScaleY = 1.0f;
            this.Position = new CGPoint(0, 0);
            this.AnchorPoint = new CGPoint(0, 0);
            this.RelativeAnchorPoint = true;
            this.VertexZ = 0f;
            this.Visible = true;
            this.Tag = -1;
            this.ZOrder = 0;

            this.isTransformDirty = true;
        }

        public List<CocosNode> Children
        {
            get { return this.children; }
        }

        public float Rotation
        {
            get { return this.rotation; }
            set 
            { 
                this.rotation = value;
                this.isTransformDirty = true;
            }
        }

        public float ScaleX
        {
            get { return this.scaleX; }
            set
            {
                this.scaleX = value;
                this.isTransformDirty = true;
            }
        }

        public float ScaleY
        {
            get { return this.scaleY; }
            set 
            {
                this.scaleY = value;
                this.isTransformDirty = true;
            }
        }

        public float Scale
        {
            get
            {
                // Scale has a single value only when both axes match. Reading it after setting
                // ScaleX and ScaleY to different values throws.
                if (this.ScaleX != this.ScaleY)
                {
                    throw new InvalidOperationException("ScaleX is different from ScaleY");
                }

                return ScaleX;
            }
            set 
            {
                // Writes both axes: setting 2 gives ScaleX = ScaleY = 2.
                this.ScaleX = this.ScaleY = value;
                this.isTransformDirty = true;
            }
        }

        public CGPoint Position
        {
            get { return this.position; }
            set 
            {
                this.position = value;
                this.isTransformDirty = true;
            }
        }

        public virtual float Opacity
        {
            get;
            set;
        }

        /// <summary>
        /// RelativeAnchorPoint and TransformAnchor are plain properties, so changing them does not
        /// set isTransformDirty. The cached matrix changes only after another setter marks it
        /// dirty.
        /// </summary>
        public bool RelativeAnchorPoint
        {
            get;
            set;
        }

        public CGPoint TransformAnchor
        {
            get;
            set;
        }

        public CGPoint AnchorPoint
        {
            get { return this.anchorPoint; }
            set
            {
                // Setting the same value again does nothing. TransformAnchor is the anchor in
                // points: ContentSize 480 x 320 with AnchorPoint (0.5, 0.5) gives (240, 160).
                if (this.anchorPoint != value)
                {
                    this.anchorPoint = value;
                    this.isTransformDirty = true;
                    this.TransformAnchor = new CGPoint(this.ContentSize.Width * this.anchorPoint.X, this.ContentSize.Height * this.anchorPoint.Y);
                }
            }
        }

        public CGSize ContentSize 
        {
            get { return this.contentSize; }
            set
            {
                this.contentSize = value;
                this.isTransformDirty = true;
                // TransformAnchor is also recomputed here, so ContentSize and AnchorPoint can be
                // set in either order and it still ends up as size times anchor.
                this.TransformAnchor = new CGPoint(this.contentSize.Width * this.AnchorPoint.X, this.contentSize.Height * this.AnchorPoint.Y);
            }
        }

        public virtual CGRect Rect
        {
            // Rect takes Position as its origin and ignores anchor, rotation and scale.
            get { return new CGRect(this.Position.X, this.Position.Y, this.contentSize.Width, this.contentSize.Height); }
        }

        public float VertexZ
        {
            get;
            set;
        }

        public bool Visible
        {
            get;
            set;
        }

        public Camera Camera
        {
            get;
            set;
        }

        public int ZOrder
        {
            get;
            // Only InsertChild writes ZOrder, so it changes only when the node is added to a
            // parent.
            private set;
        }

        public bool IsRunning
        {
            get;
            private set;
        }

        public CocosNode Parent
        {
            get;
            set;
        }

        public int Tag
        {
            get;
            set;
        }

        public virtual void OnEnter()
        {
            // Children enter first. Only after that does this node resume its own actions and mark
            // itself running.
            foreach (CocosNode node in this.Children)
            {
                node.OnEnter();
            }

            this.ActivateTimers();

            this.IsRunning = true;
        }

        public virtual void OnEnterTransitionDidFinish()
        {
            foreach (CocosNode node in this.Children)
            {
                node.OnEnterTransitionDidFinish();
            }
        }

        public virtual void OnExit()
        {
            foreach (CocosNode node in this.Children)
            {
                // Children exit first, then this node's actions are paused.
                node.OnExit();
            }

            this.DeativateTimers();

            this.IsRunning = false;
        }

        public void AddChild(CocosNode node, int z, int tag)
        {
            if (this.children == null)
            {
                this.children = new List<CocosNode>();
            }

            // InsertChild places the node in z order and sets its ZOrder.
            this.InsertChild(node, z);

            node.Tag = tag;
            node.Parent = this;

            // If the parent is already running, the child enters at once. Otherwise it enters
            // later, when the parent's OnEnter recurses.
            if (this.IsRunning)
            {
                node.OnEnter();
            }
        }

        public void AddChild(CocosNode node, int z)
        {
            // Keeps the node's current Tag. The one-argument overload below also keeps the node's
            // current ZOrder, which is 0 for a new node.
            this.AddChild(node, z, node.Tag);
        }

        public void AddChild(CocosNode node)
        {
            this.AddChild(node, node.ZOrder, node.Tag);
        }

        public virtual void Draw()
        {
        }

        public virtual void Visit()
        {
            // An invisible node skips its whole subtree, including all of its children.
            if (!this.Visible)
            {
                return;
            }

            gl.PushMatrix();

            this.Transform();

            foreach (CocosNode child in this.Children)
            {
                // Because children are sorted by ZOrder, the first non-negative child ends the run
                // of children visited before Draw.
                if (child.ZOrder >= 0)
                {
                    break;
                }
                child.Visit();
            }

            this.Draw();

            foreach (CocosNode child in this.Children)
            {
                // The second pass visits children with z of 0 or more after this node's own Draw.
                if (child.ZOrder >= 0)
                {
                    child.Visit();
                }
            }

            gl.PopMatrix();
        }

        public CGAffineTransform NodeToParentTransform(bool bRot)
        {
            // When the cache is not dirty, the stored matrix is returned as is, whatever bRot is
            // on this call.
            if (this.isTransformDirty)
            {
                this.transform = CGAffineTransform.AffineTransformIdentify;
                if (!this.RelativeAnchorPoint)
                {
                    // With RelativeAnchorPoint off, the build starts from a translation by
                    // +TransformAnchor, which the final -TransformAnchor step balances.
                    this.transform = CGAffineTransform.Translate(this.TransformAnchor.X, this.TransformAnchor.Y);
                }

                this.transform = CGAffineTransform.Translate(this.Position.X, this.Position.Y).Concat(this.transform);

                if (bRot)
                {
                    // Rotation is stored in degrees and converted to radians here: 90 becomes 90 /
                    // 180 * pi = pi / 2.
                    this.transform = CGAffineTransform.Rotate(this.Rotation / 180 * (float)Math.PI).Concat(this.transform);
                }

                this.transform = CGAffineTransform.Scale(this.ScaleX, this.ScaleY).Concat(this.transform);
                this.transform = CGAffineTransform.Translate(-this.TransformAnchor.X, -this.TransformAnchor.Y).Concat(this.transform);

                this.isTransformDirty = false;
            }

            return this.transform;
        }

        public CGAffineTransform NodeToWorldTransform(bool bRot)
        {
            CGAffineTransform t = this.NodeToParentTransform(bRot);

            // Walks from the parent up to the root, concatenating each ancestor's local transform
            // onto the running result.
            for (CocosNode node = this.Parent; node != null; node = node.Parent)
            {
                t = t.Concat(node.NodeToParentTransform(bRot));
            }

            return t;
        }

        public CGAffineTransform NodeToNodeTransform(CocosNode node, bool bRot)
        {
            CGAffineTransform t = this.NodeToParentTransform(bRot);

            // The walk stops before reaching node, so node's own transform is left out. If node is
            // not an ancestor, the walk runs to the root and the result equals
            // NodeToWorldTransform.
            for (CocosNode cn = this.Parent; cn != node && cn != null; cn = cn.Parent)
            {
                t = t.Concat(cn.NodeToParentTransform(bRot));
            }

            return t;
        }

        public CGPoint ConvertToSelfSpace(CGPoint worldPoint)
        {
            // Always includes rotation, and inverts the world transform to map a world point into
            // this node's space.
            CGAffineTransform worldTransform = this.NodeToWorldTransform(true);
            return worldTransform.Invert().ApplyPoint(worldPoint);
        }

        public CGPoint ConvertToWorldSpace(CGPoint nodePoint, bool bRot)
        {
            CGAffineTransform nodeTransform = this.NodeToWorldTransform(bRot);
            return nodeTransform.ApplyPoint(nodePoint);
        }

        public CGPoint ConvertToNodeSpace(CGPoint nodePoint, CocosNode node, bool bRot)
        {
            CGAffineTransform nodeTransform = this.NodeToNodeTransform(node, bRot);
            return nodeTransform.ApplyPoint(nodePoint);
        }

        public void TransformAncestors()
        {
            if(this.Parent != null)
            {
                // The recursion reaches the root first, so Transform is applied from the root down
                // to the direct parent; this node's own Transform is not included.
                this.Parent.TransformAncestors();
                this.Parent.Transform();
            }
        }

        public void Transform()
        {
            // With RelativeAnchorPoint on and a non-zero anchor, an extra -TransformAnchor offset
            // is issued before positioning.
            if (this.RelativeAnchorPoint && (this.TransformAnchor.X != 0 || this.TransformAnchor.Y != 0))
            {
                gl.Translatef(-this.TransformAnchor.X, -this.TransformAnchor.Y, this.VertexZ);
            }

            if (this.TransformAnchor.X != 0 || this.TransformAnchor.Y != 0)
            {
                // A non-zero anchor is added to the position offset here and subtracted again
                // after rotation and scale below.
                gl.Translatef(this.Position.X + this.TransformAnchor.X, this.Position.Y + this.TransformAnchor.Y, this.VertexZ);
            }
            else if (this.Position.X != 0 || this.Position.Y != 0)
            {
                gl.Translatef(this.Position.X, this.Position.Y, this.VertexZ);
            }

            // Rotation is issued only when it is non-zero, and scale only when an axis differs
            // from 1.
            if (this.Rotation != 0)
            {
                gl.Rotatef(-this.Rotation, 0.0f, 0.0f, 1.0f);
            }

            if (this.ScaleX != 1 || this.ScaleY != 1)
            {
                gl.Scalef(this.ScaleX, this.ScaleY, 1.0f);
            }
            
            if (this.TransformAnchor.X != 0 || this.TransformAnchor.Y != 0)
            {
                gl.Translatef(-this.TransformAnchor.X, -this.TransformAnchor.Y, this.VertexZ);
            }
        }

        /// <summary>
        ///  schedules
        /// </summary>
        public Action RunAction(Action action)
        {
            // The action starts paused when the node is not running, and OnEnter later resumes it
            // through ActivateTimers.
            ActionManager.Instance.AddAction(action, this, !this.IsRunning);
            return action;
        }

        public void StopAllActions()
        {
            // Drops the node's whole group without calling Stop on its actions.
            ActionManager.Instance.RemoveAllActionsFromTarget(this);
        }

        public void StopAction(Action action)
        {
            ActionManager.Instance.RemoveAction(action);
        }

        public void StopActionByTag(int aTag)
        {
            ActionManager.Instance.RemoveActionByTag(aTag, this);
        }

        public Action GetActionByTag(int aTag)
        {
            return ActionManager.Instance.GetActionByTag(aTag, this);
        }

        public int NumberOfRunningActions()
        {
            return ActionManager.Instance.NumberOfRunningActionsInTarget(this);
        }

        private void InsertChild(CocosNode node, int z)
        {
            int i = 0;
            bool added = false;
            foreach (CocosNode child in children)
            {
                // Inserts before the first child with a strictly greater ZOrder, so equal values
                // keep their insertion order. With children at z -1, 0, 0, 2, a new child with z 0
                // goes to index 3, just before the 2.
                if (child.ZOrder > z)
                {
                    added = true;
                    children.Insert(i, node);
                    break;
                }

                i++;
            }

            // Reached when no child has a greater ZOrder, including when the list is empty; the
            // node is appended at the end.
            if (!added)
            {
                children.Add(node);
            }

            node.ZOrder = z;
        }

        private void ActivateTimers()
        {
            // This method and DeativateTimers below only resume or pause this node's group in
            // ActionManager; the Scheduler is not touched.
            ActionManager.Instance.ResumeAllActionsForTarget(this);
        }

        private void DeativateTimers()
        {
            ActionManager.Instance.PauseAllActionsForTarget(this);
        }
    }
}
