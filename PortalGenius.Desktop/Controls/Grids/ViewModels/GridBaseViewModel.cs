/*
 * Holds a grid's full and filtered record lists and derives a header and a filtered flag from
 * their counts. Setting Records updates TotalRecordCount, and setting FilteredRecords updates
 * RecordCount. Each count setter rebuilds the header and recomputes the flag.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids.ViewModels;

public abstract class GridBaseViewModel<T> : MvxViewModel<T>
{
    private bool _areRecordsFiltered;
    private List<T> _filteredRecords;
    private string _header;
    private int _recordCount;
    private List<T> _records;
    private T _selectedRecord;
    private readonly string _name;
    private readonly GridType _gridType;

    public GridBaseViewModel(GridType gridType)
    {
        _gridType = gridType;

        // An unlisted grid type leaves _name null, which interpolates as empty, giving a header
        // such as " (3 / 5)".
        switch (_gridType)
        {
            case GridType.Items:
                _name = "items";
                break;
            case GridType.Groups:
                _name = "groups";
                break;
            case GridType.Users:
                _name = "users";
                break;
            default:
                break;
        }
    }

    public T SelectedRecord
    {
        get => _selectedRecord;
        set => SetProperty(ref _selectedRecord, value);
    }

    public string Header
    {
        get => _header;
        set => SetProperty(ref _header, value);
    }

    public int RecordCount
    {
        get => _recordCount;
        set
        {
            SetProperty(ref _recordCount, value);

            // Runs even when the count is unchanged, so the header is rebuilt on every set.
            SetHeader();

            CheckIfRecordsAreFiltered();
        }
    }

    private int _totalRecordCount;

    public int TotalRecordCount
    {
        get => _totalRecordCount;
        set
        {
            SetProperty(ref _totalRecordCount, value);

            SetHeader();

            CheckIfRecordsAreFiltered();
        }
    }

    private void SetHeader()
    {
        // For example, 12 filtered of 40 items gives "items (12 / 40)".
        Header = $"{_name} ({_recordCount} / {_totalRecordCount})";
    }

    public List<T> Records
    {
        get => _records;
        set
        {
            SetProperty(ref _records, value);

            TotalRecordCount = value?.Count ?? 0;
        }
    }

    public List<T> FilteredRecords
    {
        get => _filteredRecords;
        set
        {
            SetProperty(ref _filteredRecords, value);

            RecordCount = value?.Count ?? 0;
        }
    }

    public bool AreRecordsFiltered
    {
        get => _areRecordsFiltered;
        set => SetProperty(ref _areRecordsFiltered, value);
    }

    private void CheckIfRecordsAreFiltered()
    {
        // True whenever the counts differ, including before filtered records arrive: 40 records
        // and no filtered list give 0 / 40 and true.
        AreRecordsFiltered = !(RecordCount == TotalRecordCount);
    }
}
