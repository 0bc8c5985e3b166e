// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): connectors and connector managers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    [Flags]
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, Physical = 3, Reference = 4, EndSurface = 8, Logical = 16, NonEnd = 128, MasterSurface = 256, AnyEnd = 9, BlankEnd = 512 }
    public enum Domain { DomainUndefined = 0, DomainHvac = 1, DomainElectrical = 2, DomainPiping = 3, DomainCableTrayConduit = 4 }
    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }

    /// <summary>
    /// A place where an MEP element joins another. On a pipe/duct/tray/conduit the two end
    /// connectors sit on the curve's ends; on a family instance they sit where the family
    /// defines them, carried by the instance's transform.
    /// </summary>
    public partial class Connector
    {
        private readonly List<Connector> _refs = new List<Connector>();
        private readonly Func<Transform> _cs;
        private double _radius, _width, _height;

        internal Connector(Element owner, int id, ConnectorType type, Domain domain, ConnectorProfileType shape, Func<Transform> coordinateSystem)
        {
            Owner = owner; Id = id; ConnectorType = type; Domain = domain; _shape = shape; _cs = coordinateSystem;
        }

        public int Id { get; }
        public Element Owner { get; }
        public ConnectorType ConnectorType { get; }
        public Domain Domain { get; }
        private ConnectorProfileType _shape;
        public ConnectorProfileType Shape { get => Owner is MEPCurve c ? c.Shape : _shape; internal set => _shape = value; }

        /// <summary>Origin is BasisZ's foot; BasisZ points out of the element.</summary>
        public Transform CoordinateSystem => _cs != null ? _cs() : ((FamilyInstance)Owner).GetTransform().Multiply(LocalFrame);
        /// <summary>On a family instance: the connector's frame in the family's own coordinates.</summary>
        internal Transform LocalFrame { get; set; } = Transform.Identity;

        /// <summary>The connector's point. On a curve element's end, setting it moves that end of the curve.</summary>
        public XYZ Origin
        {
            get => CoordinateSystem.Origin;
            set
            {
                if (value == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("Origin");
                if (Owner is MEPCurve c && ConnectorType == ConnectorType.End) c.MoveEnd(Id, value);
                else throw new Autodesk.Revit.Exceptions.InvalidOperationException("The origin can only be set on an end connector of a pipe, duct, cable tray or conduit.");
            }
        }

        public double Radius
        {
            get
            {
                if (Shape != ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connector is not round.");
                return Owner is MEPCurve c ? c.Diameter / 2 : _radius;
            }
            set
            {
                if (Shape != ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connector is not round.");
                if (Owner is MEPCurve c) c.SetSize(value * 2, null, null);
                else { RadiusParameter()?.Set(value); Owner.Change(_radius, value, v => _radius = v); }
            }
        }
        public double Width
        {
            get
            {
                if (Shape == ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connector is round.");
                return Owner is MEPCurve c ? c.Width : _width;
            }
            set
            {
                if (Shape == ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connector is round.");
                if (Owner is MEPCurve c) c.SetSize(null, value, null); else Owner.Change(_width, value, v => _width = v);
            }
        }
        public double Height
        {
            get
            {
                if (Shape == ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connector is round.");
                return Owner is MEPCurve c ? c.Height : _height;
            }
            set
            {
                if (Shape == ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connector is round.");
                if (Owner is MEPCurve c) c.SetSize(null, null, value); else Owner.Change(_height, value, v => _height = v);
            }
        }
        internal void SetSizeRaw(double radius, double width, double height) { _radius = radius; _width = width; _height = height; }
        internal double RawRadius => _radius;
        internal double RawWidth => _width;
        internal double RawHeight => _height;

        public bool IsConnected => _refs.Any(r => (r.ConnectorType & ConnectorType.Logical) == 0);
        public bool IsConnectedTo(Connector other) => _refs.Contains(other);
        /// <summary>The connectors this one is joined to.</summary>
        public ConnectorSet AllRefs => new ConnectorSet(_refs);
        internal IReadOnlyList<Connector> Refs => _refs;

        /// <summary>Joins this connector and another (both ways).</summary>
        public void ConnectTo(Connector connector)
        {
            if (connector == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("connector");
            if (ReferenceEquals(connector, this) || connector.Owner.Id == Owner.Id)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A connector cannot be connected to its own element.");
            if (_refs.Contains(connector)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connectors are already connected.");
            if (Domain != connector.Domain && Domain != Domain.DomainUndefined && connector.Domain != Domain.DomainUndefined)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connectors belong to different domains.");
            var other = connector;
            Owner.Change(false, true, on =>
            {
                if (on) { if (!_refs.Contains(other)) _refs.Add(other); if (!other._refs.Contains(this)) other._refs.Add(this); }
                else { _refs.Remove(other); other._refs.Remove(this); }
            });
        }

        public void DisconnectFrom(Connector connector)
        {
            if (connector == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("connector");
            if (!_refs.Contains(connector)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The connectors are not connected.");
            var other = connector;
            Owner.Change(true, false, on =>
            {
                if (on) { if (!_refs.Contains(other)) _refs.Add(other); if (!other._refs.Contains(this)) other._refs.Add(this); }
                else { _refs.Remove(other); other._refs.Remove(this); }
            });
        }

        /// <summary>Drops every link (used when the owner is deleted).</summary>
        internal void DisconnectAll()
        {
            foreach (var r in _refs.ToList()) DisconnectFrom(r);
        }

        /// <summary>A frame at origin whose Z axis is the given outward direction.</summary>
        internal static Transform Frame(XYZ origin, XYZ outward)
        {
            var z = outward.Normalize();
            var x = Math.Abs(z.Z) > 0.999 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(z).Normalize();
            if (Math.Abs(z.Z) > 0.999 && z.Z < 0) x = XYZ.BasisX;
            var y = z.CrossProduct(x).Normalize();
            var t = Transform.Identity;
            t.Origin = origin; t.BasisX = x; t.BasisY = y; t.BasisZ = z;
            return t;
        }
    }


    /// <summary>A set of connectors; enumerates as plain objects, like the host program's sets.</summary>
    public partial class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> _items;
        internal ConnectorSet(IEnumerable<Connector> items) { _items = items.ToList(); }
        /// <summary>
        /// Only enumeration is given here. Revit's ConnectorSet also has Size, IsEmpty, Contains,
        /// Insert, Erase and ForwardIterator, and the ConnectorSetIterator below has no members at
        /// all.
        /// </summary>
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public partial class ConnectorSetIterator
    {
    }

    public partial class ConnectorManager
    {
        internal readonly List<Connector> _connectors = new List<Connector>();
        internal ConnectorManager() { }
        /// <summary>
        /// Revit's ConnectorManager also offers Lookup by connector id, UnusedConnectors and Owner,
        /// while this stub gives only the connector list.
        /// </summary>
        public ConnectorSet Connectors => new ConnectorSet(_connectors);
    }
}
