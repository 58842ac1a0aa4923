// Stand-in for UnityEngine's Transform and RectTransform (engine not available).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? lp : m_Parent.TransformPoint(lp); }
			set { lp = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? lr : m_Parent.rotation * lr; }
			set { lr = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? ls : Vector3.Scale(m_Parent.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == m_Parent)
				return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (m_Parent != null)
				m_Parent.children.Remove(this);
			m_Parent = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = p == null ? ws : new Vector3(Div(ws.x, p.lossyScale.x), Div(ws.y, p.lossyScale.y), Div(ws.z, p.lossyScale.z));
			}
			if (p != null && p.go.asset && !go.asset)
				Engine.MakeAsset(go);
			Engine.Refresh(go);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public void SetAsFirstSibling()
		{
			if (m_Parent == null)
				return;
			m_Parent.children.Remove(this);
			m_Parent.children.Insert(0, this);
		}

		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		public void LookAt(Transform target, Vector3 worldUp) { rotation = Quaternion.LookRotation(target.position - position, worldUp); }

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Vector3.Scale(ls, p);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null)
				p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}

		internal void Swap(Transform t)
		{
			t.go = go;
			t.lp = lp;
			t.lr = lr;
			t.ls = ls;
			t.m_Parent = m_Parent;
			t.children = children;
			foreach (Transform c in children)
				c.m_Parent = t;
			if (m_Parent != null)
				m_Parent.children[m_Parent.children.IndexOf(this)] = t;
			go.comps[go.comps.IndexOf(this)] = t;
			go.transform = t;
			destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// Unity takes the corners from the rect given by anchors, offsets and pivot. This stub
		/// uses only sizeDelta and pivot, which matches Unity only when the anchors meet at one
		/// point.
		/// </summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			float x0 = -pivot.x * sizeDelta.x, y0 = -pivot.y * sizeDelta.y;
			float x1 = x0 + sizeDelta.x, y1 = y0 + sizeDelta.y;
			corners[0] = TransformPoint(x0, y0, 0);
			corners[1] = TransformPoint(x0, y1, 0);
			corners[2] = TransformPoint(x1, y1, 0);
			corners[3] = TransformPoint(x1, y0, 0);
		}
	}
}
