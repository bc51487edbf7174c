// Stand-in for the Particle Playground plug-in's particle system: draws nothing, keeps whether it
// emits, its particle count and how many bursts were fired.
using UnityEngine;

namespace ParticlePlayground
{
	public class PlaygroundParticlesC : MonoBehaviour
	{
		public int particleCount;
		bool emitting;
		// Number of Emit(true) calls (bursts).
		public int emitCount;

		public bool emit => emitting;

		public void Emit(bool setTo)
		{
			emitting = setTo;
			if (setTo) emitCount++;
		}
	}
}
