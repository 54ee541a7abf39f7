using System.Collections;
using UnityEngine;

/// <summary>
/// Holds one currency balance and one per-second income, and a coroutine started in Start adds the
/// income to the balance once a second. Each change made through the public methods raises
/// OnResourceChanged or OnIncomeChanged with the new total. The first instance becomes Instance and
/// survives scene loads, while duplicates destroy themselves.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public static ResourceManager Instance => _instance;
    private static ResourceManager _instance;

    public event System.Action<float> OnResourceChanged;
    public event System.Action<float> OnIncomeChanged;

    [Header("Initial Values")]
    [SerializeField] private float startingCurrency = 0f;
    [SerializeField] private float startingIncome = 1f;


    private float _currency;
    private float _incomePerSecond;
    private Coroutine incomeCoroutine;
    

    public float Currency => _currency;
    public float IncomePerSecond => _incomePerSecond;

    private void Awake()
    {
        _currency = startingCurrency;
        _incomePerSecond = startingIncome;
        
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Запускаем генератор дохода
        incomeCoroutine = StartCoroutine(IncomeCoroutine());
    }

    private void OnDestroy()
    {
        if (incomeCoroutine != null)
            StopCoroutine(incomeCoroutine);
    }

    /// <summary>
    /// Добавить валюту
    /// </summary>
    public void AddCurrency(float amount)
    {
        // A negative amount subtracts without the balance check that SpendCurrency makes.
        if (amount == 0) return;
        
        _currency += amount;
        OnResourceChanged?.Invoke(_currency);
    }

    /// <summary>
    /// Потратить валюту. Возвращает true если успешно.
    /// </summary>
    public bool SpendCurrency(float amount)
    {
        if (amount < 0)
        {
            Debug.LogWarning("Попытка потратить отрицательное количество валюты. Используйте AddCurrency для добавления.");
            return false;
        }
        
        // All or nothing: with 10 held, spending 10 leaves 0 and returns true, while spending 10.5
        // changes nothing.
        if (_currency >= amount)
        {
            _currency -= amount;
            OnResourceChanged?.Invoke(_currency);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Установить новый доход
    /// </summary>
    public void SetIncome(float newIncome)
    {
        // A change under 1e-9 counts as no change, so repeating the same value raises no event.
        if (System.Math.Abs(_incomePerSecond - newIncome) < 0.000000001) return;
        
        _incomePerSecond = newIncome;
        OnIncomeChanged?.Invoke(_incomePerSecond);
    }

    public void AddIncome(float delta)
    {
        if (delta == 0) return;
        
        _incomePerSecond += delta;
        OnIncomeChanged?.Invoke(_incomePerSecond);
    }

    /// <summary>
    /// The first payment comes one second after Start, and one WaitForSeconds object is reused. An
    /// income of 0 raises no event because AddCurrency returns early, and a negative income can
    /// take the balance below zero.
    /// </summary>
    private IEnumerator IncomeCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);
        
        while (true)
        {
            yield return wait;
            AddCurrency(_incomePerSecond);
        }
    }
}
