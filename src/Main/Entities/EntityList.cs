using System;
using System.Collections;
using System.Collections.Generic;
using SFML.Graphics;

namespace StarCoder.Main.Entities
{
	/// <summary>
	/// A collection of entities, which are drawn after one another in ascending
	/// order of their layer - used by the single <see cref="Game"/> instance.
	/// </summary>
	public class EntityList<TEntity> where TEntity : Entity
	{
		#region fields & properties

		/// <summary>
		/// A lock to prevent any changes to the list while it's being enumerated. 
		/// </summary>
		protected int lockCounter;

		/// <summary>
		/// Whether the <see cref="lockCounter"/> is greater than zero.
		/// </summary>
		protected bool IsLocked { get { return this.lockCounter > 0; } }

		/// <summary>
		/// A dictionary mapping layers to lists of entities.
		/// </summary>
		protected SortedDictionary<int, List<TEntity>> entityLayerDictionary;

		/// <summary>
		/// List of entities to add after enumeration is finished.
		/// </summary>
		protected List<TEntity> addList;

		/// <summary>
		/// List of entities to remove after enumeration is finished.
		/// </summary>
		protected List<TEntity> removeList;

		private uint _count;

		/// <summary>
		/// The number of elements in this list.
		/// </summary>
		public uint Count { get { return this._count; } }
		#endregion

		#region methods
		#region constructor

		/// <summary>
		/// Instantiates an <see cref="EntityList{TEntity}"/> and sets the <see cref="EntityList{TEntity}.Count"/> to 0 and instantiating the <see cref="EntityList{TEntity}.entityLayerDictionary"/> with a new <see cref="SortedDictionary{TKey,TValue}"/>.
		/// </summary>
		public EntityList()
		{
			this.entityLayerDictionary = new SortedDictionary<int, List<TEntity>>();
			this.addList = new List<TEntity>();
			this.removeList = new List<TEntity>();

			this.lockCounter = 0;
			this._count = 0;
		}
		#endregion

		#region add & remove

		/// <summary>
		/// Adds the given <typeparamref name="TEntity"/> to this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		/// <param name="entity">The <typeparamref name="TEntity"/> to be added</param>
		public void Add(TEntity entity)
		{
			if (this.IsLocked == true)
			{
				// Deferred while ForEach is enumerating, because changing a layer list during
				// List.ForEach throws. Count is not updated until UpdateLists applies the change.
				this.addList.Add(entity);
			}
			else
			{
				this.InternalAdd(entity);
			}
		}

		/// <summary>
		/// Adds all given <typeparamref name="TEntity"/> instances to this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		/// <param name="collection">The <see cref="IEnumerable{T}"/> containting all the <typeparamref name="TEntity"/>to be added.</param>
		public void AddRange(IEnumerable<TEntity> collection)
		{
			if (this.IsLocked == true)
			{
				this.addList.AddRange(collection);
			}
			else
			{
				foreach (TEntity entity in collection)
				{
					this.InternalAdd(entity);
				}
			}
		}

		/// <summary>
		/// Removes the given <typeparamref name="TEntity"/> from this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		public void Remove(TEntity entity)
		{
			if (this.IsLocked == true)
			{
				this.removeList.Add(entity);
				// Only the lone Remove flags the entity. RemoveRange while locked defers removal
				// without setting MarkedForRemoval.
				entity.MarkForRemoval();
			}
			else
			{
				this.InternalRemove(entity);
			}
		}

		/// <summary>
		/// Removes all given <typeparamref name="TEntity"/> instances from this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		public void RemoveRange(IEnumerable<TEntity> collection)
		{
			if (this.IsLocked == true)
			{
				this.removeList.AddRange(collection);
			}
			else
			{
				foreach (TEntity entity in collection)
				{
					this.InternalRemove(entity);
				}
			}
		}

		/// <summary>
		/// A wrapper of <see cref="EntityList{TEntity}.Add(TEntity)"/>, adding <paramref name="entity"/> to <see cref="EntityList{TEntity}.entityLayerDictionary"/>, meaning our strict storage.
		/// Also the <see cref="EntityList{TEntity}.Count"/>-variable is increased by one and the <paramref name="entity"/> gets added.
		/// </summary>
		private void InternalAdd(TEntity entity)
		{
			if (!this.entityLayerDictionary.ContainsKey(entity.Layer))
			{
				this.entityLayerDictionary.Add(entity.Layer, new List<TEntity>());
			}

			// No duplicate check, so adding the same entity twice stores it twice and counts it
			// twice.
			this.entityLayerDictionary[entity.Layer].Add(entity);
			entity.Added();
			this._count++;
		}

		/// <summary>
		/// A wrapper of <see cref="EntityList{TEntity}.Remove(TEntity)"/>, removing <paramref name="entity"/> from <see cref="EntityList{TEntity}.entityLayerDictionary"/>, meaning our strict storage.
		/// Also the <see cref="EntityList{TEntity}.Count"/>-variable is decreased by one and the <paramref name="entity"/> gets removed.
		/// </summary>
		private void InternalRemove(TEntity entity)
		{
			if (!this.entityLayerDictionary.ContainsKey(entity.Layer))
			{
				// An entity on a layer not present is ignored, and Count is not decremented.
				return;
			}

			List<TEntity> entitiesOnLayer = this.entityLayerDictionary[entity.Layer];
			bool removed = entitiesOnLayer.Remove(entity);
			// Removing also drops a pending add, but only when the layer key already exists,
			// because of the early return above.
			this.addList.Remove(entity);
			if (entitiesOnLayer.Count == 0)
			{
				this.entityLayerDictionary.Remove(entity.Layer);
			}
			// Decremented only when the entity was in the layer list, so Count never wraps.
			if (removed)
				this._count--;
			entity.Removed();
		}

		#endregion

		#region other
		/// <summary>
		/// Calls the <see cref="Entity.Update(float)"/> method of all <see cref="Entity"/> implementations held by this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		/// <param name="elapsedTime">The <see cref="float"/> containing seconds of elasped time.</param>
		public void Update(float elapsedTime)
		{
			this.ForEach(entity => entity.Update(elapsedTime));
		}

		/// <summary>
		/// Draws all <see cref="Entity"/> implementations held by this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		/// <param name="renderTarget">The target to which this object will be rendered.</param>
		public void Draw(RenderTarget renderTarget)
		{
			this.ForEach(entity => entity.Draw(renderTarget));
		}

		/// <summary>
		/// Executes the given <see cref="Action"/> on all entities in this <see cref="EntityList{TEntity}"/>.
		/// </summary>
		/// <param name="function">The function to be executed.</param>
		public void ForEach(Action<TEntity> function)
		{
			// Pending changes are flushed before locking, but only at the outermost level.
			// UpdateLists returns at once when a nested ForEach is running.
			this.UpdateLists();
			// This is a counter, not a flag, so nested ForEach calls keep the list locked until
			// the outermost call finishes, even when the function throws.
			this.lockCounter++;

			try
			{
				foreach (int key in this.entityLayerDictionary.Keys)
				{
					// Keys ascend, so lower layers are drawn first and higher layers are drawn over
					// them.
					this.entityLayerDictionary[key].ForEach(function);
				}
			}
			finally
			{
				this.lockCounter--;
			}
		}

		/// <summary>
		/// Returns a shallow copy of this <see cref="EntityList{TEntity}"/> as a new sorted data structure (dictionary).
		/// </summary>
		/// <returns>A shallow copy of this <see cref="EntityList{TEntity}"/>.</returns>
		public SortedDictionary<int, List<TEntity>> CreateCopy()
		{
			this.UpdateLists();
			// Only the dictionary is copied. The per-layer lists are shared with this EntityList.
			return new SortedDictionary<int, List<TEntity>>(this.entityLayerDictionary);
		}

		/// <summary>
		/// Updates the list by adding or removing all entities.
		/// </summary>
		protected void UpdateLists()
		{
			if (this.lockCounter > 0)
			{
				return;
			}

			// Adds are applied before removes, so an entity queued for both ends up removed.
			if (this.addList.Count > 0)
			{
				foreach (TEntity entity in this.addList)
				{
					InternalAdd(entity);
				}
				this.addList.Clear();
			}
			if (this.removeList.Count > 0)
			{
				foreach (TEntity entity in this.removeList)
				{
					InternalRemove(entity);
				}
				this.removeList.Clear();
			}
		}
		#endregion
		#endregion
	}
}
