/*
 * Runs countdown timers, called processes, on one coroutine that ticks once per second. Each tick
 * subtracts tickValue from currentValue. At zero or below, a looping process fires OnFinish and
 * resets to startValue, while any other process fires OnFinish and is dropped. Additions and
 * removals are queued and applied before and after each update pass, so the active list is not
 * changed while it is being enumerated. ProcessManager owns the batch, hands out ids and writes
 * each active process's state into the savegame on save, keeping loaded data for lookup by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Pins;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Manager
{
	/// <summary>
	/// Serializable snapshot of a process for savegames; index holds the process id.
	/// </summary>
	[Serializable]
	public class Processdata
	{
		public int index;
		public float tickspeed;
		public float tickValue;
		public float startValue;
		public float currentValue;
		public bool paused;
		public bool cycleRunning;
	}

	[Serializable]
	public class Process
	{
		[SerializeField] private int id;
		[SerializeField] protected float startValue;
		[SerializeField] private float tickspeed;
		[SerializeField] private float tickValue;
		[SerializeField] protected float currentValue = -1;
		[SerializeField] protected bool paused;

		protected bool started;
		protected bool cycleRunning;

		public System.Action<float> OnTick;
		public System.Action<Process> OnFinish;
		public System.Action<Process> OnStop;

		public Process() : this(0f) { }

		public Process(float startValue)
		{
			// Every constructor draws a fresh id from the manager, so ProcessManager.Instance must
			// exist before any Process is created.
			id = ProcessManager.Instance.GlobalProcessIdCounter;
			tickspeed = 1;
			tickValue = 1;

			this.startValue = startValue;
			currentValue = startValue;
		}

		/// <summary>
		/// Restoring copies the saved values but takes a new id rather than processdata.index, and
		/// sets tickspeed and tickValue to 1 instead of reading them.
		/// </summary>
		public Process(Processdata processdata)
		{
			id = ProcessManager.Instance.GlobalProcessIdCounter;
			tickspeed = 1;
			tickValue = 1;

			startValue = processdata.startValue;
			currentValue = processdata.currentValue;
			paused = processdata.paused;
			cycleRunning = processdata.cycleRunning;
		}

		public int Id => id;
		public float StartValue => startValue;
		public float Tickspeed => tickspeed;
		public float TickValue => tickValue;
		public float CurrentValue => currentValue;
		public bool Paused => paused;
		public bool Started => started;
		public bool CycleRunning => cycleRunning;

		/// <summary>
		/// Example: startValue 3 and tickValue 1 give 2, 1, then 0, and the batch treats the third
		/// tick as finished.
		/// </summary>
		public void Tick()
		{
			currentValue -= tickValue;
			OnTick?.Invoke(currentValue);
		}

		public virtual bool IsLooping()
		{
			return false;
		}

		/// <summary>
		/// OnFinish fires before the reset, so handlers still see the value at or below zero.
		/// </summary>
		public void Loop()
		{
			OnFinish?.Invoke(this);
			currentValue = startValue;
		}

		public void Pause()
		{
			paused = true;
		}

		public void Unpause()
		{
			paused = false;
		}

		public virtual void OnStart()
		{
			started = true;
		}

		public virtual void OnRemove() { }

		public Processdata GetSaveData()
		{
			Processdata data = new Processdata();
			data.currentValue = currentValue;
			data.index = id;
			data.startValue = startValue;
			data.tickspeed = tickspeed;
			data.tickValue = tickValue;
			data.paused = paused;
			data.cycleRunning = cycleRunning;
			return data;
		}
	}

	public class ProcessBatch
    {
		private const float TICK_INTERVAL = 1;

		private readonly List<Process> _processes = new List<Process>();
        private readonly List<Process> _addedProcesses = new List<Process>();
		private readonly List<Process> _removedProcesses = new List<Process>();

		private Coroutine _coroutine;
		private bool _paused;

		public List<Process> Processes => _processes;
		public bool Paused => _paused;

		/// <summary>
		/// Null processes and those already in the active list are ignored. The coroutine is
		/// started lazily on the first add and runs on the given MonoBehaviour.
		/// </summary>
		public void StartProcess(MonoBehaviour mono, Process process)
        {
            if (process == null) return;

            if (_processes.Contains(process)) return;

			_addedProcesses.Add(process);

            if (_coroutine == null)
            {
				_coroutine = mono.StartCoroutine(Tick());
			}
        }
        public void StopProcess(Process process)
        {
            // OnStop fires immediately, but the process stays in the list until the end of the
            // next tick.
            _removedProcesses.Add(process);
            process.OnStop?.Invoke(process);
        }

		/// <summary>
		/// Stops the coroutine, fires OnStop for each active process and empties the list; because
		/// _coroutine is reset to null, the next StartProcess starts ticking again.
		/// </summary>
		public void Clear(MonoBehaviour mono)
		{
			if (_coroutine != null)
            {
				mono.StopCoroutine(_coroutine);
			}
			foreach(Process p in _processes)
            {
				p.OnStop?.Invoke(p);
            }
			_processes.Clear();
			_coroutine = null;
        }

		public void Pause()
		{
			_paused = true;
		}

		public void Unpause()
		{
			_paused = false;
		}

        private IEnumerator Tick()
        {
			// One WaitForSeconds is reused for every iteration.
			WaitForSeconds wait = new WaitForSeconds(TICK_INTERVAL);

            while (true)
            {
				// Queued additions go live first, so a process started in the previous interval is
				// ticked now, and removals queued during this update are applied right after it.
				HandleAddedProcesses();
				UpdateProcesses();
				HandleRemovedProcesses();

                yield return wait;
            }
        }

		private void HandleAddedProcesses()
        {
			foreach (Process process in _addedProcesses)
            {
				_processes.Add(process);

				process.OnStart();
			}

			_addedProcesses.Clear();
		}
		
		private void UpdateProcesses()
        {
            // Ticking is skipped in the editor, after game over or while the batch is paused, but
            // the queues around it are still processed.
            if (IngameLevelEditorManager.Instance.InEditor) return;
            if (GameOverManager.Instance.IsGameOver()) return;
			if (_paused) return;

            foreach (Process process in _processes)
            {
                if (!process.Paused)
                {
                    process.Tick();

                    if (process.CurrentValue <= 0)
                    {
                        if (process.IsLooping())
                        {
                            process.Loop();
                        }
                        else
                        {
                            process.OnFinish?.Invoke(process);

                            // Removal is queued because _processes is being enumerated here.
                            _removedProcesses.Add(process);
                        }
                    }
                }
            }
        }

		private void HandleRemovedProcesses()
        {
			foreach (Process process in _removedProcesses)
            {
                process.OnRemove();

                _processes.Remove(process);
            }

			_removedProcesses.Clear();
		}
	}
	
	public class ProcessManager : MonoBehaviour
	{
		private List<Processdata> _loadedProcessData = new List<Processdata>();
		private ProcessBatch _processBatch;
		private int _idCounter = 0;

		public static ProcessManager Instance { get; private set; }

		/// <summary>
		/// Each read increments the counter, so the first id handed out is 1 and reading the
		/// property has a side effect.
		/// </summary>
		public int GlobalProcessIdCounter => ++_idCounter;
		public bool Paused
		{
            get
            {
				// Reports not paused before the batch exists.
				if (_processBatch == null) return false;

				return _processBatch.Paused;
            }
        }

		void Awake()
		{
			if (Instance == null)
			{
				_processBatch = new ProcessBatch();
				// SavegameManager.Instance must already exist when this Awake runs.
				SavegameManager.Instance.OnSave += Save;
				Instance = this;
				return;
			}
			throw new DuplicateSingletonException();
		}

		private void OnDestroy()
		{
			SavegameManager.Instance.OnSave -= Save;
		}

		public void Load(List<Processdata> processdata)
		{
			// Copies the list, so later changes to the caller's list do not affect lookups.
			_loadedProcessData = new List<Processdata>(processdata);
		}

        public void ClearProcesses()
        {
			_processBatch.Clear(this);
        }

		public void Pause()
        {
			_processBatch.Pause();
        }

		public void Unpause()
        {
			_processBatch.Unpause();
        }

		public Processdata GetLoadedProcessDataById(int id)
		{
			return _loadedProcessData.Find(x => x.index == id);
		}

		public void StartProcess(Process process)
		{
            if (process == null) return;

			_processBatch.StartProcess(this, process);
		}

        public void StopProcess(Process process)
        {
            if (process == null) return;

			_processBatch.StopProcess(process);
        }

		public int GetProcessCount()
		{
			return _processBatch.Processes.Count;
		}

		/// <summary>
		/// Replaces the savegame's process list with snapshots of the active processes; ones still
		/// queued for adding are not included.
		/// </summary>
		private void Save(Savegame.Savegame savegame)
		{
			savegame.Processdatas.Clear();

			foreach (Process item in _processBatch.Processes)
			{
				savegame.Processdatas.Add(item.GetSaveData());
			}
		}
	}
}
