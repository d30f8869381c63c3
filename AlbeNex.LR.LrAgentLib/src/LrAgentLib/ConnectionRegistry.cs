/*
 * Keeps published connections and in-flight reservations under one lock. Reserve normalizes the IP
 * address, settles any existing connection of the same client, and claims the address and a fresh
 * handle. Publish moves the connection into the live set and indexes its serial. Complete is
 * always called afterwards to drop the pending entry, to release an unpublished handle and
 * address, and to signal completion. Removal frees the address and serial again, and BeginShutdown
 * permanently blocks new reservations and publications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.LrAgentLib;

internal sealed class ConnectionRegistry
{
    private readonly Dictionary<ulong, LrConnection> _connections = [];
    /// <summary>
    /// Holds reservations from Reserve until Complete, whether or not they were published.
    /// BeginShutdown hands these to the caller for cancelling and waiting.
    /// </summary>
    private readonly Dictionary<ulong, ConnectionReservation> _pendingConnections = [];
    /// <summary>
    /// A handle claimed by Reserve stays here until Publish moves it into the live set or an
    /// unpublished Complete drops it.
    /// </summary>
    private readonly HashSet<ulong> _reservedHandles = [];
    /// <summary>
    /// Covers both pending and published connections of every client. An entry is freed by
    /// RemoveNoLock, or by Complete when nothing was published.
    /// </summary>
    private readonly HashSet<string> _reservedAddresses = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Together with the next map, this is a two-way index, so a serial can be found by handle when
    /// the connection is removed.
    /// </summary>
    private readonly Dictionary<string, ulong> _connectionHandlesBySerial = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<ulong, string> _serialsByConnectionHandle = [];
    private readonly Lock _lock = new();
    private readonly Func<ulong> _handleCandidate;
    /// <summary>
    /// Once set, this is never cleared, so a registry that has begun shutdown rejects all later
    /// connects.
    /// </summary>
    private bool _isShuttingDown;

    public ConnectionRegistry(Func<ulong> handleCandidate)
    {
        _handleCandidate = handleCandidate;
    }

    public ConnectionReservation Reserve(
        string requestedAddress,
        string client,
        LrConnectionType desiredType,
        CancellationToken cancellationToken)
    {
        var address = NormalizeAddress(requestedAddress);

        using var scope = _lock.EnterScope();
        ThrowIfShuttingDown();

        LrConnection? disconnectedConnection = null;
        // The address compared here is the normalized one, and the client string must match
        // exactly.
        var existingClientConnection = _connections.Values.FirstOrDefault(connection =>
            connection.Address == address && connection.Client == client);
        if (existingClientConnection is not null)
        {
            // A type mismatch is rejected even when the old connection is disconnected.
            if (existingClientConnection.ConnectionType != desiredType)
            {
                throw new LrAgentException(
                    $"Cannot connect to {address} as {desiredType} because this client is already " +
                    $"connected as {existingClientConnection.ConnectionType}. Disconnect and reconnect.",
                    LrErrorCode.WrongConnectionType);
            }

            if (existingClientConnection.Status != LrStatus.Disconnected)
            {
                throw DuplicateDevice(address);
            }

            // The stale connection is removed under the lock and travels back in the reservation,
            // so the caller disposes it outside the lock.
            disconnectedConnection = RemoveNoLock(existingClientConnection.LrHandle);
        }

        if (desiredType != LrConnectionType.Controller)
        {
            throw new LrAgentException(
                "Multi-connection mode supports Controller connections only.",
                LrErrorCode.WrongConnectionType);
        }

        // Add fails when any client has a pending or live connection to this address.
        if (!_reservedAddresses.Add(address))
        {
            throw DuplicateDevice(address);
        }

        var handle = ReserveHandleNoLock();
        var reservation = new ConnectionReservation(
            handle,
            address,
            CancellationTokenSource.CreateLinkedTokenSource(cancellationToken),
            disconnectedConnection);
        // The pending entry shares its key with the handle, so later probes in ReserveHandleNoLock
        // skip it.
        _pendingConnections.Add(handle, reservation);
        return reservation;
    }

    public void Publish(
        ConnectionReservation reservation,
        LrConnection connection,
        string? serial,
        out bool becameNonEmpty)
    {
        using var scope = _lock.EnterScope();
        ThrowIfShuttingDown();
        // Blank serials and the simulator marker become null, so those connections skip the serial
        // uniqueness check.
        serial = NormalizeSerial(serial);
        if (serial is not null && _connectionHandlesBySerial.ContainsKey(serial))
        {
            throw new LrAgentException(
                $"Cannot connect to {reservation.Address} because LR serial {serial} is already connected.",
                LrErrorCode.WrongConnectionType);
        }

        // The handle is overwritten from the reservation, so the published handle always matches
        // the key it is stored under.
        connection.LrHandle = reservation.Handle;
        _connections.Add(reservation.Handle, connection);
        _reservedHandles.Remove(reservation.Handle);
        if (serial is not null)
        {
            _connectionHandlesBySerial.Add(serial, reservation.Handle);
            _serialsByConnectionHandle.Add(reservation.Handle, serial);
        }
        // This is true only when the connection just added is the sole one, for example when the
        // count goes from 0 to 1.
        becameNonEmpty = _connections.Count == 1;
    }

    public void Complete(ConnectionReservation reservation, bool published)
    {
        using (var scope = _lock.EnterScope())
        {
            _pendingConnections.Remove(reservation.Handle);
            if (!published)
            {
                _reservedHandles.Remove(reservation.Handle);
                _reservedAddresses.Remove(reservation.Address);
            }
        }

        // Signalling happens outside the lock. The completion source was created to run
        // continuations asynchronously, so waiters do not run inline here.
        reservation.Completion.TrySetResult();
        reservation.Cancellation?.Dispose();
    }

    /// <summary>
    /// The removed connections are returned instead of disposed, so the caller disposes them
    /// without holding the lock.
    /// </summary>
    public IReadOnlyCollection<LrConnection> RemoveDisconnectedConnections()
    {
        using var scope = _lock.EnterScope();
        var connections = _connections.Values
            .Where(connection => connection.Status == LrStatus.Disconnected)
            .ToArray();

        foreach (var connection in connections)
        {
            RemoveNoLock(connection.LrHandle);
        }

        return connections;
    }

    public LrConnection Get(ulong handle)
    {
        using var scope = _lock.EnterScope();
        if (!_connections.TryGetValue(handle, out var connection))
        {
            throw new LrAgentException("The connection to this LR has closed", LrErrorCode.UnableToConnect);
        }

        return connection;
    }

    public LrConnection? TryGet(ulong handle)
    {
        using var scope = _lock.EnterScope();
        return _connections.GetValueOrDefault(handle);
    }

    public IReadOnlyCollection<LrConnection> Snapshot()
    {
        using var scope = _lock.EnterScope();
        return _connections.Values.ToArray();
    }

    public LrConnection? Remove(ulong handle, out bool becameEmpty)
    {
        using var scope = _lock.EnterScope();
        var connection = RemoveNoLock(handle);
        // This is true only when something was actually removed and the live set is now empty.
        becameEmpty = connection is not null && _connections.Count == 0;
        return connection;
    }

    public RegistryShutdown BeginShutdown()
    {
        using var scope = _lock.EnterScope();
        _isShuttingDown = true;
        var connections = _connections.Values.ToArray();
        foreach (var connection in connections)
        {
            RemoveNoLock(connection.LrHandle);
        }

        return new RegistryShutdown(
            connections,
            _pendingConnections.Values.ToArray());
    }

    private LrConnection? RemoveNoLock(ulong handle)
    {
        if (!_connections.Remove(handle, out var connection))
        {
            return null;
        }

        _reservedAddresses.Remove(connection.Address);
        if (_serialsByConnectionHandle.Remove(handle, out var serial))
        {
            _connectionHandlesBySerial.Remove(serial);
        }

        return connection;
    }

    private ulong ReserveHandleNoLock()
    {
        // Example: a candidate of 0 becomes 1. If 1 is taken by a live, pending or reserved entry,
        // 2 is tried, and ulong.MaxValue wraps around to 1, so 0 is never issued.
        var handle = _handleCandidate();
        if (handle == 0)
        {
            handle = 1;
        }

        while (_connections.ContainsKey(handle) || _pendingConnections.ContainsKey(handle)
            || _reservedHandles.Contains(handle))
        {
            handle = handle == ulong.MaxValue ? 1 : handle + 1;
        }

        _reservedHandles.Add(handle);
        return handle;
    }

    private void ThrowIfShuttingDown()
    {
        if (_isShuttingDown)
        {
            throw new LrAgentException(
                "LrAgent is shutting down and cannot accept new connections.",
                LrErrorCode.UnableToConnect);
        }
    }

    private static LrAgentException DuplicateDevice(string address)
    {
        return new LrAgentException(
            $"Cannot connect to {address} because that LR already has an active or pending connection.",
            LrErrorCode.WrongConnectionType);
    }

    private static string NormalizeAddress(string address)
    {
        // Only literal IPv4 or IPv6 addresses pass, and host names are rejected. Formatting the
        // result back gives one canonical form, so "::0001" and "::1" count as the same address.
        if (!IPAddress.TryParse(address, out var ipAddress))
        {
            throw new LrAgentException(
                $"'{address}' is not a valid IP address.",
                LrErrorCode.UnableToConnect);
        }

        return ipAddress.ToString();
    }

    private static string? NormalizeSerial(string? serial)
    {
        if (string.IsNullOrWhiteSpace(serial))
        {
            return null;
        }

        serial = serial.Trim();
        return string.Equals(serial, "<simulator>", StringComparison.OrdinalIgnoreCase)
            ? null
            : serial;
    }
}

/// <summary>
/// Carries one connect attempt from Reserve through Publish to Complete, together with its
/// cancellation source and any stale connection to dispose.
/// </summary>
internal sealed class ConnectionReservation
{
    public ConnectionReservation(
        ulong handle,
        string address,
        CancellationTokenSource cancellation,
        LrConnection? disconnectedConnection = null)
    {
        Handle = handle;
        Address = address;
        Cancellation = cancellation;
        DisconnectedConnection = disconnectedConnection;
    }

    /// <summary>
    /// Complete sets this once per reservation, and DisconnectAll blocks on it.
    /// </summary>
    public TaskCompletionSource Completion { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public LrConnection? DisconnectedConnection { get; }
    public ulong Handle { get; }
    public string Address { get; }
    public CancellationTokenSource Cancellation { get; }
}
