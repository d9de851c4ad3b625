using System;

namespace SyteRo.Classes
{
	/// <summary>
	/// Pairs a value with a name and a fresh GUID string ID.
	/// </summary>
	[Obsolete("JD: Usage of static parameters on Android activities should be avoided in the future.")]
	public class ObjectWrapper<T> : IDisposable
	{
		#region Properties
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
		public string ID { get; private set; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the object.
		/// </summary>
		/// <value>The object.</value>
		public T Object { get; private set; }
		#endregion

		#region Constructor
		public ObjectWrapper (string name, T obj)
		{
			// Every wrapper gets a new ID, so two wrappers of the same object never share one.
			ID = Guid.NewGuid().ToString();
			Name = name;
			Object = obj;
		}

		public ObjectWrapper (T obj)
		{
			ID = Guid.NewGuid().ToString();
			Object = obj;
		}
		#endregion

		#region IDisposable implementation
        /// <summary>
        /// Clears the fields only. The wrapped object itself is not disposed.
        /// </summary>
        public void Dispose ()
        {
			ID = null;
			Name = null;
			Object = default(T);
		}
		#endregion
	}
}
