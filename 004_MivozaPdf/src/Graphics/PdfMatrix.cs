using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a 3×3 transformation matrix.
	/// </summary>
	public class PdfMatrix
	{
		private double m_m11;
		private double m_m12;
		private double m_m21;
		private double m_m22;
		private double m_tx;
		private double m_ty;

		/// <summary>
		/// Initializes a new instance of the PdfMatrix class using the identity matrix.
		/// </summary>
		public PdfMatrix()
		{
			m_m11 = 1;
			m_m12 = 0;
			m_m21 = 0;
			m_m22 = 1;
			m_tx = 0;
			m_ty = 0;
		}

		/// <summary>
		/// Initializes a new instance of the PdfMatrix class using the specified items.
		/// </summary>
		/// <param name="m11">Defines the x component of the matrix.</param>
		/// <param name="m12">Defines the y component of the matrix.</param>
		/// <param name="m21">Defines the x component of the matrix.</param>
		/// <param name="m22">Defines the y component of the matrix.</param>
		/// <param name="tx">Defines the translation in the x direction.</param>
		/// <param name="ty">Defines the translation in the y direction.</param>
		public PdfMatrix(double m11, double m12, double m21, double m22, double tx, double ty)
		{
			m_m11 = m11;
			m_m12 = m12;
			m_m21 = m21;
			m_m22 = m22;
			m_tx = tx;
			m_ty = ty;
		}

		internal PdfMatrix(double[] numbers)
		{
			m_m11 = numbers[0];
			m_m12 = numbers[1];
			// numbers must hold at least six entries, read in the order m11, m12, m21, m22, tx,
			// ty; entries beyond the sixth are ignored.
			m_m21 = numbers[2];
			m_m22 = numbers[3];
			m_tx = numbers[4];
			m_ty = numbers[5];
		}

		/// <summary>
		/// Initializes a new instance of the PdfMatrix class using the specified matrix.
		/// </summary>
		public PdfMatrix(PdfMatrix matrix)
			: this()
		{
			// A null source leaves the identity set by the chained constructor instead of
			// throwing.
			if (matrix != null)
			{
				this.m_m11 = matrix.M11;
				this.m_m12 = matrix.M12;
				this.m_m21 = matrix.M21;
				this.m_m22 = matrix.M22;
				this.m_tx = matrix.TX;
				this.m_ty = matrix.TY;
			}
		}

		/// <summary>
		/// Gets or sets the value in the first row and first column of the PdfMatrix.
		/// </summary>
		public double M11 { get { return m_m11; } set { m_m11 = value; } }
		/// <summary>
		/// Gets or sets the value in the first row and the second column of the PdfMatrix. 
		/// </summary>
		public double M12 { get { return m_m12; } set { m_m12 = value; } }
		/// <summary>
		/// Gets or sets the value in the second row and the first column of the PdfMatrix.
		/// </summary>
		public double M21 { get { return m_m21; } set { m_m21 = value; } }
		/// <summary>
		/// Gets or sets the value in the second row and the second column of the PdfMatrix.
		/// </summary>
		public double M22 { get { return m_m22; } set { m_m22 = value; } }
		/// <summary>
		/// Gets or sets the translation in x.
		/// </summary>
		public double TX { get { return m_tx; } set { m_tx = value; } }
		/// <summary>
		/// Gets or sets the translation in y.
		/// </summary>
		public double TY { get { return m_ty; } set { m_ty = value; } }

		/// <summary>
		/// Gets the x-axis scale.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double XScale
		{
			// With one of m11 or m12 zero the length is just the absolute value of the other,
			// which avoids the square root for unrotated or 90-degree matrices. Example: (3, 4)
			// gives 5.
			get
			{
				if (m_m12 == 0)
					return ((m_m11 > 0) ? m_m11 : -m_m11);
				if (m_m11 == 0)
					return ((m_m12 > 0) ? m_m12 : -m_m12);
				return Math.Sqrt(m_m11 * m_m11 + m_m12 * m_m12);
			}
		}

		/// <summary>
		/// Gets the y-axis scale.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double YScale
		{
			// Same shortcut as XScale, applied to the second row (m21, m22).
			get
			{
				if (m_m21 == 0)
					return ((m_m22 > 0) ? m_m22 : -m_m22);
				if (m_m22 == 0)
					return ((m_m21 > 0) ? m_m21 : -m_m21);
				else
					return Math.Sqrt(m_m21 * m_m21 + m_m22 * m_m22);
			}
		}

		/// <summary>
		/// Gets the positive or negative square root of the absolute value of the matrix determinant.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double Expansion
		{
			get
			{
				// Square root of the absolute determinant, so a mirrored matrix still yields a
				// positive value. Example: scale (2, -8) gives sqrt(16) = 4.
				return Math.Sqrt(Math.Abs(m_m11 * m_m22 - m_m12 * m_m21));
			}
		}

		internal bool IsAxisAligned
		{
			// True when the matrix keeps axes parallel, either with no shear terms or as a pure
			// 90-degree swap; the tolerance is double machine epsilon, not exact zero.
			get { return ((Math.Abs(m_m12) < 2.2204460492503131E-16) && (Math.Abs(m_m21) < 2.2204460492503131E-16)) || ((Math.Abs(m_m11) < 2.2204460492503131E-16) && (Math.Abs(m_m22) < 2.2204460492503131E-16)); }
		}

		/// <summary>
		/// Inverts this PdfMatrix.
		/// </summary>
		public void Invert()
		{
			// A singular matrix (determinant 0) makes this infinity and fills every element with
			// infinity or NaN; no exception is raised.
			double determinant = 1 / (m_m11 * m_m22 - m_m12 * m_m21);

			double im_m11 = m_m22 * determinant;
			double im_m12 = -m_m12 * determinant;
			double im_m21 = -m_m21 * determinant;
			double im_m22 = m_m11 * determinant;
			// The translation is computed from the new linear part, so the inverse linear terms
			// must be calculated before any field is overwritten.
			double itx = -m_tx * im_m11 - m_ty * im_m21;
			double ity = -m_tx * im_m12 - m_ty * im_m22;

			m_m11 = im_m11;
			m_m12 = im_m12;
			m_m21 = im_m21;
			m_m22 = im_m22;
			m_tx = itx;
			m_ty = ity;
		}

		/// <summary>
		/// Multiplies this PdfMatrix by the specified PdfMatrix on the left.
		/// </summary>
		/// <param name="matrix">The matrix by which to multiplied this one.</param>
		public void Multiply(PdfMatrix matrix)
		{
			Multiply(matrix, false);
		}

		/// <summary>
		/// Multiplies this PdfMatrix by the specified PdfMatrix.
		/// </summary>
		/// <param name="matrix">The matrix by which to multiplied this one.</param>
		/// <param name="append">If this is true, the order of multiplication is this PdfMatrix on the left: result = this*matrix else it's matrix on the left: result = matrix*this</param>
		public void Multiply(PdfMatrix matrix, bool append)
		{
			double new_m11, new_m12, new_m21, new_m22, new_tx, new_ty;

			if (!append)
			{
				// Results go into locals first because each new element reads several old fields;
				// writing fields in place would corrupt later terms.
				new_m11 = m_m11 * matrix.m_m11 + m_m21 * matrix.m_m12;
				new_m12 = m_m12 * matrix.m_m11 + m_m22 * matrix.m_m12;
				// Transforms matrix's translation by this linear part, then adds this translation,
				// so matrix is applied first to points and this one after it.
				new_tx = m_m11 * matrix.m_tx + m_m21 * matrix.m_ty + m_tx;
				new_m21 = m_m11 * matrix.m_m21 + m_m21 * matrix.m_m22;
				new_m22 = m_m12 * matrix.m_m21 + m_m22 * matrix.m_m22;
				new_ty = m_m12 * matrix.m_tx + m_m22 * matrix.m_ty + m_ty;
			}
			else
			{
				new_m22 = matrix.m_m22 * m_m22 + matrix.m_m12 * m_m21;
				new_m21 = m_m21 * matrix.m_m11 + m_m22 * matrix.m_m21;
				new_m12 = m_m11 * matrix.m_m12 + m_m12 * matrix.m_m22;
				new_m11 = m_m11 * matrix.m_m11 + m_m12 * matrix.m_m21;
				new_ty = m_ty * matrix.m_m22 + m_tx * matrix.m_m12 + matrix.m_ty;
				// Here this matrix is applied first to points and matrix after it; this
				// translation is carried through matrix's linear part and then matrix's
				// translation added.
				new_tx = m_ty * matrix.m_m21 + m_tx * matrix.m_m11 + matrix.m_tx;
			}

			m_m11 = new_m11;
			m_m12 = new_m12;
			m_m21 = new_m21;
			m_m22 = new_m22;
			m_tx = new_tx;
			m_ty = new_ty;
		}

		/// <summary>
		/// Applies a translation vector to this PdfMatrix. 
		/// </summary>
		/// <param name="tx">Defines the translation in the x direction.</param>
		/// <param name="ty">Defines the translation in the y direction.</param>
		public void Translate(double tx, double ty)
		{
			PdfMatrix translation = new PdfMatrix(1.0, 0.0, 0.0, 1.0, tx, ty);
			// Prepended (append false), so the translation acts in this matrix's local coordinate
			// space before the existing transform.
			Multiply(translation, false);
		}

		/// <summary>
		/// Applies a rotation to this PdfMatrix.
		/// </summary>
		/// <param name="angle">Rotation angle (in degrees).</param>
		public void Rotate(double angle)
		{
			// Angle is in degrees; a positive angle rotates counterclockwise in a y-up system.
			// Example: 90 gives cos 0, sin 1.
			double cos = Math.Cos(Math.PI * angle / 180);
			double sin = Math.Sin(Math.PI * angle / 180);
			PdfMatrix rotation = new PdfMatrix(cos, sin, -sin, cos, 0.0, 0.0);
			Multiply(rotation, false);
		}

		/// <summary>
		/// Applies a scale vector to this PdfMatrix.
		/// </summary>
		/// <param name="sx">Defines the scale in the x direction.</param>
		/// <param name="sy">Defines the scale in the y direction.</param>
		public void Scale(double sx, double sy)
		{
			PdfMatrix scale = new PdfMatrix(sx, 0.0, 0.0, sy, 0.0, 0.0);
			Multiply(scale, false);
		}

		/// <summary>
		/// Transforms an array of PdfPoints by this PdfMatrix.
		/// </summary>
		public void TransformPoints(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
				TransformPointInPlace(points[i]);
		}

		/// <summary>
		/// Applies this PdfMatrix to a specified point.
		/// </summary>
		public void TransformPoints(double[] points)
		{
			// Points are packed as x, y pairs; a trailing odd entry is left untouched.
			for (int i = 0; i < (points.Length - 1); i += 2)
			{
				double x = m_m11 * points[i] + m_m21 * points[i + 1] + m_tx;
				double y = m_m12 * points[i] + m_m22 * points[i + 1] + m_ty;
				points[i] = x;
				points[i + 1] = y;
			}
		}

		/// <summary>
		/// Applies the linear transformation component of this PdfMatrix to each of the specified PdfPoint structures.
		/// </summary>
		public void TransformVectors(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
				points[i] = TransformVector(points[i]);
		}

		/// <summary>
		/// Applies this PdfMatrix to a specified point in a non-destructive operation.
		/// </summary>
		public PdfPoint TransformPoint(double x, double y)
		{
			PdfPoint point = new PdfPoint(x, y);
			TransformPointInPlace(point);
			return point;
		}

		/// <summary>
		/// Applies this PdfMatrix to the specified coordinates.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void TransformPoint(ref float x, ref float y)
		{
			// Calculated in double and narrowed to float only on assignment, so the new x does not
			// feed into the new y.
			double newx = m_m11 * x + m_m21 * y + m_tx;
			double newy = m_m12 * x + m_m22 * y + m_ty;
			x = (float)newx;
			y = (float)newy;
		}

		/// <summary>
		/// Applies this PdfMatrix to the specified coordinates.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Internal method.")]
		public void TransformPoint(ref double x, ref double y)
		{
			double newx = m_m11 * x + m_m21 * y + m_tx;
			double newy = m_m12 * x + m_m22 * y + m_ty;
			x = (double)newx;
			y = (double)newy;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsScaled()
		{
			// True when shear terms are under a thousandth of the diagonal terms, meaning the
			// matrix is essentially scale-only.
			return ((Math.Abs(M12 * 1000) < Math.Abs(M11)) && (Math.Abs(M21 * 1000) < Math.Abs(M22)));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Is90Rotated()
		{
			// True when diagonal terms are under a thousandth of the off-diagonal terms, meaning a
			// rotation of about 90 or 270 degrees.
			return ((Math.Abs(M11 * 1000) < Math.Abs(M12)) && (Math.Abs(M22 * 1000) < Math.Abs(M21)));
		}

		/// <summary>
		/// Transforms (applies this PdfMatrix to) a specified PdfPoint, producing a transformed PdfPoint.
		/// </summary>
		public PdfPoint TransformPoint(PdfPoint point)
		{
			return TransformPoint(point.m_x, point.m_y);
		}

		/// <summary>
		/// Applies the linear transformation component of this PdfMatrix to a double x and y, producing a transformed PdfPoint.
		/// </summary>
		public PdfPoint TransformVector(double x, double y)
		{
			PdfPoint transformed = new PdfPoint();
			// Translation is deliberately omitted; vectors represent directions or distances, not
			// positions.
			transformed.X = m_m11 * x + m_m21 * y;
			transformed.Y = m_m12 * x + m_m22 * y;
			return transformed;
		}

		/// <summary>
		/// Applies the linear transformation component of this PdfMatrix to a PdfPoint, producing a transformed PdfPoint.
		/// </summary>
		public PdfPoint TransformVector(PdfPoint point)
		{
			return TransformVector(point.X, point.Y);
		}

		/// <summary>
		/// Applies the inverse of this PdfMatrix to a specified PdfPoint, producing a transformed PdfPoint.
		/// </summary>
		public PdfPoint InverseTransformPoint(PdfPoint point)
		{
			return InverseTransformPoint(point.X, point.Y);
		}

		/// <summary>
		/// Applies the inverse of this PdfMatrix to a specified x and y, producing a transformed PdfPoint.
		/// </summary>
		public PdfPoint InverseTransformPoint(double x, double y)
		{
			PdfPoint transformed = new PdfPoint();
			// Solves for x directly by Cramer's rule; a singular matrix divides by zero and yields
			// infinity or NaN.
			transformed.X = (m_m22 * (x - m_tx) - m_m21 * (y - m_ty)) / (m_m22 * m_m11 - m_m21 * m_m12);
			// Y is recovered from whichever equation has a non-zero divisor; when both m21 and m22
			// are zero the result is NaN or infinity.
			if (m_m21 != 0)
				transformed.Y = ((x - m_tx) - m_m11 * transformed.X) / m_m21;
			else
				transformed.Y = ((y - m_ty) - m_m12 * transformed.X) / m_m22;
			return transformed;
		}

		/// <summary>
		/// Applies the inverse of this PdfMatrix to an array of PdfPoint structures.
		/// </summary>
		public void InverseTransformPoints(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
				points[i] = this.InverseTransformPoint(points[i]);
		}

		/// <summary>
		/// Returns a translation PdfMatrix given the specified translation factors.
		/// </summary>
		public static PdfMatrix TranslatedMatrix(double tx, double ty)
		{
			return new PdfMatrix(1.0, 0.0, 0.0, 1.0, tx, ty);
		}

		/// <summary>
		/// Returns a counterclockwise rotation PdfMatrix given the specified angle.
		/// </summary>
		public static PdfMatrix RotatedMatrix(double angle)
		{
			double cos = Math.Cos(Math.PI * angle / 180);
			double sin = Math.Sin(Math.PI * angle / 180);
			return new PdfMatrix(cos, sin, -sin, cos, 0.0, 0.0);
		}

		/// <summary>
		/// Returns a scale PdfMatrix given the specified scaling factors.
		/// </summary>
		public static PdfMatrix ScaledMatrix(double sx, double sy)
		{
			return new PdfMatrix(sx, 0.0, 0.0, sy, 0.0, 0.0);
		}

		/// <summary>
		/// Transforms a rectangle using the current PdfMatrix and returns an transformed rectangle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] TransformRectangle(double x1, double y1, double x2, double y2)
		{
			double[] retRect = new double[] { x1, y1, x2, y2 };
			// A reversed x range returns the input unchanged, without transforming it.
			if (x1 > x2)
			{
				return (double[])retRect;
			}

			// All four corners are transformed because rotation or shear can make any of them the
			// extreme one.
			PdfPoint p1 = this.TransformPoint(x1, y1); //LeftTop
			PdfPoint p2 = this.TransformPoint(x1, y2); //LeftBottom
			PdfPoint p3 = this.TransformPoint(x2, y2); //RightBottom
			PdfPoint p4 = this.TransformPoint(x2, y1); //RightTop

			retRect[0] = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
			retRect[1] = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
			retRect[2] = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
			retRect[3] = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));

			return retRect;
		}

		internal double GetRotationAngle()
		{
			// Angle in radians of the transformed x axis, from -pi to pi.
			return Math.Atan2(m_m12, m_m11);
		}

		internal PdfPoint GetScaleFactors()
		{
			PdfPoint[] p1 = { new PdfPoint(1, 1) };
			PdfPoint[] p2 = { new PdfPoint(1, 1) };

			double angle = this.GetRotationAngle() * 180 / Math.PI;
			PdfMatrix antiRotate = new PdfMatrix();
			// The angle goes through float, so small precision loss is expected.
			antiRotate.Rotate((float)angle);

			antiRotate.TransformVectors(p1);
			this.TransformVectors(p2);

			PdfPoint result = new PdfPoint(1, 1);
			result.X = (p1[0].X != 0) ? (Math.Abs(p2[0].X / p1[0].X)) : (1);
			result.Y = (p1[0].Y != 0) ? (Math.Abs(p2[0].Y / p1[0].Y)) : (1);
			// A zero factor on one axis is replaced by the other axis's factor, so a degenerate
			// axis never reports zero scale.
			if (result.Y == 0)
				result.Y = result.X;
			if (result.X == 0)
				result.X = result.Y;
			return result;
		}

		internal PdfPoint GetUnitScales()
		{
			PdfPoint[] p1 = { new PdfPoint(1, 0) };
			this.TransformVectors(p1);
			double x = Math.Sqrt(p1[0].X * p1[0].X + p1[0].Y * p1[0].Y);
			// Lengths within 1e-7 of 1 are snapped to exactly 1 to absorb rounding from rotation.
			if ((Math.Abs(1 - x) < 0.0000001)) x = 1;
			PdfPoint[] p2 = { new PdfPoint(0, 1) };
			this.TransformVectors(p2);
			double y = Math.Sqrt(p2[0].X * p2[0].X + p2[0].Y * p2[0].Y);
			if ((Math.Abs(1 - y) < 0.0000001)) y = 1;
			return new PdfPoint(x, y);
		}

		internal void TransformPointInPlace(PdfPoint point)
		{
			// Mutates the supplied point; both coordinates are read before either is written.
			double x = m_m11 * point.m_x + m_m21 * point.m_y + m_tx;
			double y = m_m12 * point.m_x + m_m22 * point.m_y + m_ty;

			point.m_x = x;
			point.m_y = y;
		}
	}
}
