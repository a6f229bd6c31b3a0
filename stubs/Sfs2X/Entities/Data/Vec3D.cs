// Stand-in for the SmartFox client API: Vec3D, a point of an MMORoom.
namespace Sfs2X.Entities.Data
{
	public class Vec3D
	{
		private readonly float fx;
		private readonly float fy;
		private readonly float fz;

		public Vec3D(float px, float py, float pz)
		{
			fx = px;
			fy = py;
			fz = pz;
		}

		public float FloatX
		{
			get { return fx; }
		}

		public float FloatY
		{
			get { return fy; }
		}

		public override string ToString()
		{
			return "(" + fx + ", " + fy + ", " + fz + ")";
		}
	}
}
