/*
 * Abstract base for queued components: subclasses implement QueueStart and QueueCompleted and set
 * the protected status that Status exposes.
 */
using UnityEngine;

namespace CalviNor
{
    public abstract class QueueObject : MonoBehaviour
    {
		protected QueueStatus status;
		public QueueStatus Status
		{
			get
			{
				return status;
			}
		}

		public abstract void QueueStart();
		public abstract void QueueCompleted();
    }
}
