// Stand-in for Unity's Behaviour: a component that can be enabled or disabled (scripts get OnEnable/OnDisable).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value)
				{
					m_Enabled = value;
					if (this is MonoBehaviour mb)
					{
						EngineLoop.Refresh(mb);
					}
				}
			}
		}
	}
}
